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
