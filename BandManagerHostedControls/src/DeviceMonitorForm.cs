/*
 * Binds each on-screen control of a two-channel device monitor to a state variable at a network
 * address, and can later move all of those bindings to another device. The constructor builds a
 * reusable FourByte object address whose b1 picks a block (0x1E or 0x28) and b0 picks channel 1 or
 * 2, and attaches each control to the device address plus that object value. Reset moves every
 * bound control to address 124 through SetupMonitorForDevice, then hides all controls.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;

namespace BandManagerHostedControls
{
    public partial class DeviceMonitorForm : TeltaNexFormBase
    {
        /// <summary>
        /// Device address behind every binding; the constructor overwrites it, and
        /// SetupMonitorForDevice uses it as the old address to map from.
        /// </summary>
        private ushort _currentAddress = 124;

        public DeviceMonitorForm(ushort address)
        {
            _currentAddress = address;
            InitializeComponent();
            // Double buffering with user painting cuts flicker when the live controls redraw.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true );
            this.DrawRecycleButton = false;
            // One FourByte is reused for every binding, and each Attach reads uval at the moment
            // of the call, so the order of byte changes decides each control's address.
            FourByte objAddress = new FourByte();
            objAddress.b2 = 1;

            objAddress.b1 = 0x1E; objAddress.b0 = 1;
            _levelSlider1.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)0, (ushort)0));

            _levelDisplay1.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)0, (ushort)0));

            objAddress.b0 = 2;
            _levelSlider2.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)0, (ushort)0));

            _levelDisplay2.Attach( new StateVariableItem( new IQNetAddress( _currentAddress, 0, objAddress.uval), (ushort)0, (ushort)0 )  );

            // From here to the temperature indicators b1 stays 0x28; only b0 flips between
            // channels.
            objAddress.b1 = 0x28; objAddress.b0 = 1;
            _inputMeter1.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)2, (ushort)0));
            _inputClip1.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, (int)0, objAddress.uval), (ushort)0, (ushort)0));

            objAddress.b0 = 2;
            _inputMeter2.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)2, (ushort)0));
            _inputClip2.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, (int)0, objAddress.uval), (ushort)0, (ushort)0));

            objAddress.b0 = 1;
            _outputMeter1.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)3, (ushort)0));
            _outputClip1.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, (int)0, objAddress.uval), (ushort)1, (ushort)0));

            objAddress.b0 = 2;
            _outputMeter2.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)3, (ushort)0));
            _outputClip2.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, (int)0, objAddress.uval), (ushort)1, (ushort)0));

            objAddress.b0 = 1;
            _tempIndicator1.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)4, (ushort)0));

            objAddress.b0 = 2;
            _tempIndicator2.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)4, (ushort)0));

            // Returns to the 0x1E block used by the level controls, so ready and mute share the
            // level object address.
            objAddress.b1 = 0x1E; objAddress.b0 = 1;
            _readyIndicator1.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)2, (ushort)0));
            _mute1.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)2, (ushort)0));

            objAddress.b0 = 2;
            _readyIndicator2.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)2, (ushort)0));
            _mute2.Attach(new StateVariableItem(new IQNetAddress(_currentAddress, 0, objAddress.uval), (ushort)2, (ushort)0));
             
        }

        private void SetupMonitorForDevice(ushort deviceAddress)
        {
            // Map has one entry, old address to new, which Readdress uses to rewrite each
            // control's bindings.
            Dictionary<ushort, ushort> AddressMap = new Dictionary<ushort,ushort>();
            AddressMap.Add(_currentAddress, deviceAddress);
            // Updated before the loop so a later call maps from this device.
            _currentAddress = deviceAddress;
            TeltaNexSVControl ctl;
            foreach (Control c in this.Controls)
            {
                ctl = c as TeltaNexSVControl;
                if (ctl != null)
                {
                    ctl.Readdress(AddressMap);
                    ctl.Attach();
                }
                // Every child, bound or not, is made visible.
                c.Visible = true;
            }
        }

        public void Reset()
        {
            // The controls are shown by the rebinding step and then all hidden again.
            this.SetupMonitorForDevice(124);

            foreach (Control c in this.Controls)
            {
                c.Visible = false;
            }
        }
    }
}
