using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// The network settings the host program keeps.
    /// </summary>
    public interface INetworkPreferences
    {
        List<string> ComPortInfo { get; set; }
        bool GoOnlineCheckedInfo { get; set; }

        /// <summary>
        /// This program's own node address on the device network; 0 when none is set.
        /// </summary>
        ushort AppIQNetAddrInfo { get; set; }
        bool NoOffline { get; set; }
        List<string> EthernetInfo { get; set; }
        List<string> ProxyInfo { get; set; }
        int ConnectionTimeout { get; set; }
        List<string> USB20VendorID { get; set; }
        List<string> USB20ProductID { get; set; }
        List<string> USB20VersionNumber { get; set; }
        List<string> USB20AllowedVendorID { get; set; }
        List<string> USB20AlwaysSuggestVPV { get; set; }
        bool UseHiQnetListener { get; set; }
        bool ShowListenerButton { get; set; }
        bool Tracing { get; set; }

        /// <summary>
        /// Milliseconds between meter updates from the devices (50 to 500).
        /// </summary>
        int MeterSubscriptionRate { get; set; }
        bool AutoRunNetworkTroubleshooter { get; set; }

        /// <summary>
        /// Whether discovery adds the devices it finds to the venue.
        /// </summary>
        bool VenueView_AutoPopulateOnDisco { get; set; }
        void AddVendorProductVersion(string strVendorID, string strProductID, string strVersionNumber);
        void RemoveVendorProductVersion(string strVendorID, string strProductID, string strVersionNumber);
        bool ShowWarnings { get; set; }
        bool DeleteFirmwareUpdatesDirectory { get; set; }
        List<string> StreamDaStartValue { get; set; }

        /// <summary>
        /// Whether the configure-device dialog offers to let the device pick its own address.
        /// </summary>
        bool EnableReaddressingButton { get; set; }
    }
}
