using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// A box for an IPv4 address written "a.b.c.d". When the user types an address it takes,
    /// the AddressChanged listeners are told; an address set by the program is not reported.
    /// </summary>
    public class TeltaNexIPAddress : TextBox
    {
        public delegate void AddressChangedHandler(IPAddress newAddress);

        private IPAddress _address = IPAddress.Any;
        private bool _addressesOk;
        private bool _setting;

        public event AddressChangedHandler AddressChanged;

        public TeltaNexIPAddress()
        {
            Text = _address.ToString();
        }

        /// <summary>
        /// Whether every address is taken; when false, 0.0.0.0 and 255.255.255.255 are not.
        /// </summary>
        public bool AddressesOk
        {
            get { return _addressesOk; }
            set { _addressesOk = value; }
        }

        public IPAddress GetAddress()
        {
            return _address;
        }

        public void SetAddress(IPAddress address)
        {
            _setting = true;
            try
            {
                _address = address ?? IPAddress.Any;
                Text = _address.ToString();
            }
            finally
            {
                _setting = false;
            }
        }

        public void SetAddress(TeltaNexIPAddress address)
        {
            SetAddress(address.GetAddress());
        }

        /// <summary>
        /// Whether an address may be held here.
        /// </summary>
        protected virtual bool IsValid(IPAddress address)
        {
            return _addressesOk || !(address.Equals(IPAddress.Any) || address.Equals(IPAddress.Broadcast));
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            IPAddress typed;
            if (_setting || Text.Split('.').Length != 4 || !IPAddress.TryParse(Text, out typed)
                || typed.AddressFamily != AddressFamily.InterNetwork || !IsValid(typed) || typed.Equals(_address))
            {
                return;
            }
            _address = typed;
            if (AddressChanged != null)
            {
                AddressChanged(typed);
            }
        }
    }

    /// <summary>
    /// A box for a subnet mask: an address whose set bits all come before its clear ones.
    /// </summary>
    public class SubnetMask : TeltaNexIPAddress
    {
        protected override bool IsValid(IPAddress address)
        {
            byte[] b = address.GetAddressBytes();
            uint mask = (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
            return (~mask & (~mask + 1)) == 0 && base.IsValid(address);
        }
    }
}
