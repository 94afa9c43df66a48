/*
 * Gives a set of online devices consecutive new HiQnet or IP addresses and reports when they are
 * back. The constructor keeps a sorted copy of the old addresses. Readdress shows a prompt, and
 * PlanChanges turns the starting address into one change per device and checks it against the
 * other online devices. SendChanges then sends the messages and starts a polling timer.
 * CheckFinished, run by that timer and by UpdateReaddressList, raises ReaddressFinished once;
 * _changes and _finishTimer are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// Readdresses online devices from a starting HiQnet address (or, for an IP readdress, a
    /// starting IP address) the user gives: the devices, in ascending address order, get
    /// consecutive addresses. Addresses held by an online device that is not being readdressed
    /// are refused and the dialog stays open. Once the messages are sent ReaddressStarted is
    /// raised; ReaddressFinished follows when every device answers at its new address, or after
    /// FINISH_TIMEOUT milliseconds.
    /// </summary>
    public class DeviceAddresser : IDisposable
    {
        /// <summary>
        /// Milliseconds after ReaddressStarted at which CheckFinished stops waiting and reports the
        /// readdress finished anyway.
        /// </summary>
        public const int FINISH_TIMEOUT = 10000;

        private readonly List<ushort> _addresses;
        private readonly List<HiQnetExplorer.AddressChangeItem> _changes = new List<HiQnetExplorer.AddressChangeItem>();
        private bool _isIpReaddress;
        private Timer _finishTimer;
        private DateTime _started;

        public event EventHandler ReaddressStarted;
        public event EventHandler ReaddressFinished;

        public DeviceAddresser(List<ushort> addresses)
        {
            _addresses = new List<ushort>(addresses);
            // Ascending order makes the lowest old address take the starting address: old 30, 10,
            // 20 with start 100 become 10→100, 20→101, 30→102.
            _addresses.Sort();
        }

        /// <summary>
        /// True to give the devices new IP addresses instead of new HiQnet addresses.
        /// </summary>
        public bool IsIpReaddress
        {
            get { return _isIpReaddress; }
            set { _isIpReaddress = value; }
        }

        private static DiscoveryManager Discovery
        {
            get { return NodeCollectionManager.Instance.DiscoveryManager; }
        }

        /// <summary>
        /// Asks for the starting address and sends the readdress messages.
        /// </summary>
        public void Readdress()
        {
            using (Form dialog = new Form())
            {
                TextBox start = new TextBox();
                Label error = new Label();
                Button ok = new Button();
                Button cancel = new Button();
                dialog.Text = _isIpReaddress ? "Readdress IP Addresses" : "Readdress HiQnet Addresses";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.ClientSize = new Size(300, 110);
                dialog.StartPosition = FormStartPosition.CenterParent;
                Label prompt = new Label();
                prompt.Text = _isIpReaddress ? "First IP address:" : "First HiQnet address:";
                prompt.SetBounds(10, 12, 120, 20);
                start.Name = "start";
                start.SetBounds(135, 10, 150, 20);
                // At least one address is needed here, since both defaults read _addresses[0].
                start.Text = _isIpReaddress ? FirstIPAddress() : _addresses[0].ToString();
                error.Name = "error";
                error.ForeColor = Color.Red;
                error.SetBounds(10, 40, 280, 30);
                ok.Text = "OK";
                ok.SetBounds(130, 78, 75, 23);
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(212, 78, 75, 23);
                dialog.Controls.AddRange(new Control[] { prompt, start, error, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                // OK has no DialogResult of its own: the dialog closes with OK only when
                // PlanChanges returns an empty string; otherwise the reason shows in red and the
                // user can edit and retry.
                ok.Click += delegate
                {
                    error.Text = PlanChanges(start.Text);
                    if (error.Text.Length == 0)
                    {
                        dialog.DialogResult = DialogResult.OK;
                    }
                };
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
            }
            // Runs after the dialog is disposed, using the plan the last accepted OK left in
            // _changes.
            SendChanges();
        }

        private string FirstIPAddress()
        {
            // The default start is the current IP of the lowest-addressed device, or empty when
            // that device is offline or not on TCP/IP.
            OnlineNode node = Discovery.GetOnlineNode(_addresses[0]);
            TCPIPNetworkInfo tcpip = node == null ? null : node.NetInfo as TCPIPNetworkInfo;
            return tcpip == null ? "" : tcpip.IPAddr.ToString();
        }

        /// <summary>
        /// Works out the new addresses from the starting one; "" when they may be used, else
        /// why not.
        /// </summary>
        private string PlanChanges(string startText)
        {
            _changes.Clear();
            if (_isIpReaddress)
            {
                IPAddress ip;
                // Only four-byte (IPv4) addresses are accepted.
                if (!IPAddress.TryParse(startText, out ip) || ip.GetAddressBytes().Length != 4)
                {
                    return startText + " is not a valid IP address.";
                }
                byte[] b = ip.GetAddressBytes();
                // Packing the bytes big-endian into one number turns consecutive addresses into
                // plain additions; a last byte of 255 plus one carries, so the third byte gains
                // one and the last becomes 0.
                uint first = (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
                for (int i = 0; i < _addresses.Count; i++)
                {
                    uint next = first + (uint)i;
                    _changes.Add(new HiQnetExplorer.AddressChangeItem(_addresses[i],
                        new IPAddress(new byte[] { (byte)(next >> 24), (byte)(next >> 16), (byte)(next >> 8), (byte)next })));
                }
            }
            else
            {
                ushort first;
                // The sum is int arithmetic, so the test cannot wrap; it keeps the last new
                // address below IQNetHeader.BROADCAST_NODE, which also makes the ushort cast below
                // exact. With three devices, first + 2 must stay below it.
                if (!ushort.TryParse(startText, out first) || first == 0
                    || first + _addresses.Count - 1 >= IQNetHeader.BROADCAST_NODE)
                {
                    return startText + " is not a valid HiQnet address.  Address must be from 1-65534";
                }
                for (int i = 0; i < _addresses.Count; i++)
                {
                    _changes.Add(new HiQnetExplorer.AddressChangeItem(_addresses[i], (ushort)(first + i)));
                }
            }
            foreach (OnlineNode node in Discovery.OnlineNodeList)
            {
                // Devices in the plan give up their old addresses, so only the others can clash.
                if (_addresses.Contains(node.NodeAddress))
                {
                    continue;
                }
                TCPIPNetworkInfo tcpip = node.NetInfo as TCPIPNetworkInfo;
                foreach (HiQnetExplorer.AddressChangeItem change in _changes)
                {
                    if (change.IsMatch(node.NodeAddress, tcpip == null ? null : tcpip.IPAddr))
                    {
                        // A clash discards the whole plan and reports the first clashing device
                        // found.
                        _changes.Clear();
                        return "The address is already in use by device " + node.NodeAddress + ".";
                    }
                }
            }
            return "";
        }

        private void SendChanges()
        {
            DiscoveryManager dm = Discovery;
            foreach (HiQnetExplorer.AddressChangeItem change in _changes)
            {
                if (!_isIpReaddress)
                {
                    dm.ReaddressDevice(change.OldAddress, change.NewAddress);
                    continue;
                }
                DetectedNode node = dm.GetOnlineNode(change.OldAddress) as DetectedNode;
                TCPIPNetworkInfo tcpip = node == null ? null : node.NetInfo as TCPIPNetworkInfo;
                // For an IP readdress, devices that are offline, not a DetectedNode or not on
                // TCP/IP are skipped without an error.
                if (tcpip != null)
                {
                    // The new network info keeps the device's MAC address, subnet mask and gateway
                    // and changes only the IP; the message goes to the device's current HiQnet
                    // address.
                    TCPIPNetworkInfo netInfo = new TCPIPNetworkInfo(tcpip.MacAddr, false, change.NewIPAddress, tcpip.SubnetMask, tcpip.Gateway);
                    dm.Messaging.SendSetAddress(node.Guid.Guid, change.OldAddress, (NETWORK_ID)netInfo.netType, netInfo,
                        new IQNetAddress(change.OldAddress), dm.Messaging.MyAddress, 0);
                }
            }
            _started = DateTime.Now;
            if (ReaddressStarted != null)
            {
                ReaddressStarted(this, EventArgs.Empty);
            }
            // A Windows Forms timer, so CheckFinished runs on the UI thread every 250 ms, about 40
            // times before FINISH_TIMEOUT ends the wait.
            _finishTimer = new Timer();
            _finishTimer.Interval = 250;
            _finishTimer.Tick += delegate { CheckFinished(); };
            _finishTimer.Start();
        }

        /// <summary>
        /// A device came online at an address: the readdress may be complete.
        /// </summary>
        public void UpdateReaddressList(ushort address)
        {
            // The address is not used: every planned change is checked again.
            CheckFinished();
        }

        private void CheckFinished()
        {
            // Null before SendChanges and after finishing, so late calls do nothing and
            // ReaddressFinished is raised once per send.
            if (_finishTimer == null)
            {
                return;
            }
            bool done = true;
            foreach (HiQnetExplorer.AddressChangeItem change in _changes)
            {
                // An IP readdress keeps the HiQnet address, so the device is looked up at its old
                // one and must report the new IP; a HiQnet readdress is done once the new address
                // is online.
                OnlineNode node = Discovery.GetOnlineNode(_isIpReaddress ? change.OldAddress : change.NewAddress);
                TCPIPNetworkInfo tcpip = node == null ? null : node.NetInfo as TCPIPNetworkInfo;
                // done starts true, so an empty plan finishes at the first check.
                done &= node != null && (!_isIpReaddress || (tcpip != null && tcpip.IPAddr.Equals(change.NewIPAddress)));
            }
            if (done || (DateTime.Now - _started).TotalMilliseconds > FINISH_TIMEOUT)
            {
                // The timer is released before the event is raised, so a handler that calls back
                // in stops at the null check.
                _finishTimer.Dispose();
                _finishTimer = null;
                if (ReaddressFinished != null)
                {
                    ReaddressFinished(this, EventArgs.Empty);
                }
            }
        }

        public void Dispose()
        {
            // Stops the polling; ReaddressFinished is not raised after this.
            if (_finishTimer != null)
            {
                _finishTimer.Dispose();
                _finishTimer = null;
            }
        }
    }
}
