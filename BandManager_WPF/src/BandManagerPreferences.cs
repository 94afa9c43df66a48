/*
 * Holds the network and device preferences kept in memory, exposed through the network-preferences
 * interface as fields behind properties. The meter subscription rate setter is the one setter that
 * checks its value: it keeps the old rate when the new one falls outside its range. Three string
 * lists hold USB vendor, product and version entries that share an index, and the add and remove
 * methods keep them aligned by changing all three lists at the same position. The list fields
 * start as null, so these lists must be assigned before the add or remove methods run.
 */
using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace BandManager_WPF
{
    internal class BandManagerPreferences : INetworkPreferences
    {
        /// <summary>
        /// Initial connection timeout of a new instance; the setter accepts any value, so this is
        /// only the starting state.
        /// </summary>
        private const int CONNECTION_TIMEOUT_DEFAULT = 20;

        /// <summary>
        /// Inclusive bounds for the meter rate setter: 50 and 500 are both accepted, while 49 or
        /// 501 leave the current rate unchanged.
        /// </summary>
        private const int METER_SUBSCRIPTION_RATE_MIN = 50;
        private const int METER_SUBSCRIPTION_RATE_MAX = 500;
        private const int METER_SUBSCRIPTION_RATE_DEFAULT = 50;

        /// <summary>
        /// Initial values for two flags that start true, unlike the other bool fields, which start
        /// false by default.
        /// </summary>
        private const bool RUN_NETWORK_TROUBLESHOOTER_DEFAULT = true;
        private const bool VENUEVIEW_AUTO_POPULATE_ON_DISCO = true;

        /// <summary>
        /// Each instance gets its own new Guid when it is created; the AppGuid setter can replace
        /// it, for example with a stored value.
        /// </summary>
        Guid _appGuid = Guid.NewGuid();
        /// <summary>
        /// List-valued preferences start null and must be assigned before their contents are read
        /// or changed.
        /// </summary>
        List<string> _comPortInfo;
        bool _goOnlineCheckedInfo;
        ushort _appIQNetAddrInfo;
        int _connectionTimeout = CONNECTION_TIMEOUT_DEFAULT;
        int _meterSubscriptionRate = METER_SUBSCRIPTION_RATE_DEFAULT;
        bool _autoRunNetworkTroubleshooter = RUN_NETWORK_TROUBLESHOOTER_DEFAULT;
        bool _noOffline;
        List<string> _ethernetInfo;
        List<string> _proxyInfo;
        /// <summary>
        /// USB20VendorID, USB20ProductID and USB20VersionNumber are parallel lists: entry i of each
        /// together describes one device, which is why the add and remove methods change all three
        /// at the same index.
        /// </summary>
        List<string> _uSB20VendorID;
        List<string> _uSB20ProductID;
        List<string> _uSB20VersionNumber;
        List<string> _uSB20AllowedVendorID;
        List<string> _uSB20AlwaysSuggestVPV;
        bool _useHiQnetListener;
        bool _showListenerButton;
        bool _tracing;
        bool _venueView_AutoPopulateOnDisco = VENUEVIEW_AUTO_POPULATE_ON_DISCO;

        ///<summary>
        /// A unique identifier, created together with the preferences object.
        /// It is used to retrieve preferences from the Storage.Instance.
        /// </summary>
        /// 
        public Guid AppGuid
        {
            get { return _appGuid; }
            set
            {
                _appGuid = value;
            }
        }

        #region INetworkPreferences Members

        /// <summary>
        /// The setter keeps the caller's list reference itself, so later changes the caller makes
        /// to that list also show up here.
        /// </summary>
        public List<string> ComPortInfo
        {
            get { return _comPortInfo; }
            set
            {
                _comPortInfo = value;
            }
        }
        public bool GoOnlineCheckedInfo
        {
            get { return _goOnlineCheckedInfo; }
            set
            {
                _goOnlineCheckedInfo = value;
            }
        }

        public ushort AppIQNetAddrInfo
        {
            get { return _appIQNetAddrInfo; }

            set
            {
                _appIQNetAddrInfo = value;
            }
        }

        public bool NoOffline
        {
            get { return _noOffline; }
            set
            {
                _noOffline = value;
            }
        }

        public List<string> EthernetInfo
        {
            get { return _ethernetInfo; }
            set
            {
                _ethernetInfo = value;
            }
        }

        public List<string> ProxyInfo
        {
            get { return _proxyInfo; }
            set
            {
                _proxyInfo = value;
            }
        }

        public int ConnectionTimeout
        {
            get { return _connectionTimeout; }
            set
            {
                _connectionTimeout = value;
            }
        }

        public List<string> USB20VendorID
        {
            get { return _uSB20VendorID; }
            set
            {
                _uSB20VendorID = value;
            }
        }

        public List<string> USB20ProductID
        {
            get { return _uSB20ProductID; }
            set
            {
                _uSB20ProductID = value;
            }
        }

        public List<string> USB20VersionNumber
        {
            get { return _uSB20VersionNumber; }
            set
            {
                _uSB20VersionNumber = value;
            }
        }

        public List<string> USB20AllowedVendorID
        {
            get { return _uSB20AllowedVendorID; }
            set
            {
                _uSB20AllowedVendorID = value;
            }
        }

        public List<string> USB20AlwaysSuggestVPV
        {
            get { return _uSB20AlwaysSuggestVPV; }
            set
            {
                _uSB20AlwaysSuggestVPV = value;
            }
        }

        public bool UseHiQnetListener
        {
            get { return _useHiQnetListener; }
            set
            {
                _useHiQnetListener = value;
            }
        }
        public bool ShowListenerButton
        {
            get { return _showListenerButton; }
            set
            {
                _showListenerButton = value;
            }
        }

        public bool Tracing
        {
            get { return _tracing; }
            set
            {
                _tracing = value;
            }
        }

        /// <summary>
        /// The time, in milliseconds, between readings of meter values. The meter subscription rate can be
        /// set between 50 and 500 milliseconds; values outside this range are ignored. The default is 50 ms.
        /// </summary>
        /// 
        public int MeterSubscriptionRate
        {
            get { return _meterSubscriptionRate; }
            set
            {
                // Out-of-range values are dropped without an error, e.g. setting 20 leaves the
                // rate at its previous value, such as the 50 ms default, while setting 300 stores
                // 300.
                if (value >= METER_SUBSCRIPTION_RATE_MIN && value <= METER_SUBSCRIPTION_RATE_MAX)
                {
                    _meterSubscriptionRate = value;
                }
            }
        }

        /// <summary>
        /// A flag that indicates whether the Network Troubleshooter is automatically run. The preference
        /// defaults to true.
        /// </summary>
        ///
        public bool AutoRunNetworkTroubleshooter
        {
            get { return _autoRunNetworkTroubleshooter; }
            set
            {
                _autoRunNetworkTroubleshooter = value;
            }
        }

        /// <summary>
        /// venueView_AutoPopulateOnDisco : flag to determine if online devices should be added to host venue views on discovery operations
        /// </summary>        
        public bool VenueView_AutoPopulateOnDisco
        {
            get { return _venueView_AutoPopulateOnDisco; }
            set
            {
                _venueView_AutoPopulateOnDisco = value;
            }
        }

        /// <summary>
        /// Appends a vendor/product/version triple only if no index already holds the same three
        /// strings, so repeated calls with one triple add it once. The loop runs over the vendor
        /// list's count and reads the product and version lists with the same i, so all three lists
        /// must be non-null and at least as long as the vendor list.
        /// </summary>
        public void AddVendorProductVersion(string strVendorID, string strProductID, string strVersionNumber)
        {
            for (int i = 0; i < USB20VendorID.Count; ++i)
            {
                // A match needs all three strings equal at one index, so the same vendor and
                // product with a different version becomes a new entry; string == compares
                // ordinally and is case-sensitive.
                if (strVendorID == USB20VendorID[i].ToString() &&
                    strProductID == USB20ProductID[i].ToString() &&
                    strVersionNumber == USB20VersionNumber[i].ToString())
                {
                    return;
                }
            }

            // Adding to all three lists keeps them the same length, so index i still refers to a
            // single triple.
            USB20VendorID.Add(strVendorID);
            USB20ProductID.Add(strProductID);
            USB20VersionNumber.Add(strVersionNumber);
        }

        /// <summary>
        /// Removes every index whose three strings match, not just the first, so duplicates placed
        /// in the lists directly through the setters are cleared as well.
        /// </summary>
        public void RemoveVendorProductVersion(string strVendorID, string strProductID, string strVersionNumber)
        {
            for (int i = 0; i < USB20VendorID.Count; ++i)
            {
                if (strVendorID == USB20VendorID[i].ToString() &&
                    strProductID == USB20ProductID[i].ToString() &&
                    strVersionNumber == USB20VersionNumber[i].ToString())
                {
                    USB20VendorID.RemoveAt(i);
                    USB20ProductID.RemoveAt(i);
                    // The post-decrement steps i back after a removal, so the loop revisits the
                    // index that the next entry has shifted into; e.g. matches at 2 and 3 are both
                    // found at index 2 in turn and neither is skipped.
                    USB20VersionNumber.RemoveAt(i--);
                }
            }
        }

        public bool ShowWarnings
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public bool DeleteFirmwareUpdatesDirectory
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public List<string> StreamDaStartValue
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public bool EnableReaddressingButton
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
