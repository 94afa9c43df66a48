// Stand-in for CrownControlLibrary's device identities: the node classes of the products and
// the layout names of the older products' objects.
namespace CrownControlLibrary
{
    /// <summary>
    /// Node classes of the two-channel amplifiers.
    /// </summary>
    public enum BradeLinIDs : ushort
    {
        XTi = 46,
        CDi = 47,
        DSi = 48,
        XTi6 = 134,
        DSi6 = 137,
        CDi6 = 138,
    }

    /// <summary>
    /// Node classes of other products that need their own handling.
    /// </summary>
    public enum ProductClasses : ushort
    {
        eTeltaNexPX = 60,
        eTeltaNexPX2,
        eTeltaNexPXB,
        eTeltaNexPXB2,
        eTeltaNexPXM,
        eTeltaNexPXM2,
        eCrownH1,
        eCrownHETeleGKit100,
        eIQUSBMP,
        eCrownCERack,
    }

    /// <summary>
    /// Panels of the older products.
    /// </summary>
    public enum PANELID : byte
    {
        eCENTRAL = 2,
    }

    /// <summary>
    /// Object classes of the older products' central panel.
    /// </summary>
    public enum PANELID_CENTRAL : byte
    {
        eFILTER = 1,
    }

    /// <summary>
    /// State variable IDs of the older products' filters; the display frequency is two below the
    /// method.
    /// </summary>
    public enum SVIDS : ushort
    {
        eFrequency = 1,
        eDisplayHz = 2,
        eMethod = 4,
    }
}

namespace CrownControlLibrary
{
    /// <summary>
    /// IDs of the node attributes the products keep beside the common ones (eSvAttributes).
    /// </summary>
    public static class NodeManagerAttributeIDs
    {
        public const ushort ChannelList = 100;
        public const ushort CurrentPreset = 101;
        public const ushort PreFilterLinksEnabled = 102;
        public const ushort LocalLinkBypassEnabled = 103;
        public const ushort LocalLinkBypassValid = 104;
        public const ushort AECEnables = 105;
        public const ushort LinkButtons = 106;
        public const ushort LinkLatches = 107;
        public const ushort PhantomPowerStatus = 108;
        public const ushort FaderRemoteControls = 109;
        public const ushort FaderRemoteEnables = 110;
        public const ushort BreakoutBufferSettings = 111;
        public const ushort OctopussyGain = 112;
        public const ushort OctopussyMute = 113;
        public const ushort OctopussyBalance = 114;
        public const ushort AmpErrorLightsCleared = 115;
        public const ushort VenueTableV2 = 116;
        public const ushort CommandEnable = 117;
        public const ushort OctopussyPadMode = 118;
        public const ushort OctopussyLevelInDBuRMS = 119;
    }
}
