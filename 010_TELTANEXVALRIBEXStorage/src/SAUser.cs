using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A user of the program: the panel the user starts on, and the devices the user is kept out
    /// of. A new user has no startup panel and may use every device.
    /// </summary>
    public class SAUser
    {
        private string _startupPanel = "";
        private bool _isStartUpPanelHome;
        private List<ushort> _deniedDevices = new List<ushort>();
        private Dictionary<string, bool> _panelRights = new Dictionary<string, bool>();
        private List<int> _deniedGuiFunctions = new List<int>();

        /// <summary>
        /// The id (FormId text) of the panel shown when the user logs in; "" for none.
        /// </summary>
        public string StartupPanel
        {
            get { return _startupPanel; }
            set { _startupPanel = (value != null) ? value : ""; }
        }

        /// <summary>
        /// True when "home" takes the user to the startup panel rather than to the top of the
        /// venue.
        /// </summary>
        public bool IsStartUpPanelHome
        {
            get { return _isStartUpPanelHome; }
            set { _isStartUpPanelHome = value; }
        }

        /// <summary>
        /// True when the user may use the device with this address.
        /// </summary>
        public bool HasDeviceAccess(ushort deviceAddress)
        {
            lock (_deniedDevices)
            {
                return !_deniedDevices.Contains(deviceAddress);
            }
        }

        /// <summary>
        /// Lets the user use the device with this address, or keeps the user out of it.
        /// </summary>
        public void SetDeviceAccess(ushort deviceAddress, bool allowed)
        {
            lock (_deniedDevices)
            {
                _deniedDevices.Remove(deviceAddress);
                if (!allowed)
                {
                    _deniedDevices.Add(deviceAddress);
                }
            }
        }

        /// <summary>
        /// True when the user may open the custom panel with this id (FormId text).
        /// </summary>
        public bool GetCustomPanelAccess(string panelId)
        {
            lock (_panelRights)
            {
                return !_panelRights.ContainsKey(panelId) || _panelRights[panelId];
            }
        }

        /// <summary>
        /// True when the user may change the custom panel with this id.
        /// </summary>
        public bool GetCustomPanelModify(string panelId)
        {
            lock (_panelRights)
            {
                return !_panelRights.ContainsKey(panelId);
            }
        }

        /// <summary>
        /// Lets the user open and change the panel, only open it (access without modify), or
        /// keeps the user out of it.
        /// </summary>
        public void SetCustomPanelAccess(string panelId, bool access, bool modify)
        {
            lock (_panelRights)
            {
                _panelRights.Remove(panelId);
                if (!access || !modify)
                {
                    _panelRights[panelId] = access;
                }
            }
        }

        /// <summary>
        /// True when the user may use the program function with this index (GuiFunctionIndexes).
        /// </summary>
        public bool GetGuiFunctionAccess(int functionIndex)
        {
            lock (_deniedGuiFunctions)
            {
                return !_deniedGuiFunctions.Contains(functionIndex);
            }
        }

        public void SetGuiFunctionAccess(int functionIndex, bool allowed)
        {
            lock (_deniedGuiFunctions)
            {
                _deniedGuiFunctions.Remove(functionIndex);
                if (!allowed)
                {
                    _deniedGuiFunctions.Add(functionIndex);
                }
            }
        }
    }
}
