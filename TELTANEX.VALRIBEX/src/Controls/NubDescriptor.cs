namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Describes one control point (nub) of a control that binds a set of parameters per control
    /// point, such as a rotary encoder's shaft and indicator, for the MultiSVAddressForm: its
    /// name, the nub index its parameters get, and whether every set needs a parameter for it.
    /// </summary>
    public class NubDescriptor
    {
        private string _name;
        private ushort _nubIndex;
        private bool _required;

        /// <param name="name">The name of the control point, such as "Shaft"</param>
        /// <param name="nubIndex">The nub index of the control point's parameters</param>
        /// <param name="required">True when every set must give a parameter for it</param>
        public NubDescriptor(string name, ushort nubIndex, bool required)
        {
            _name = name;
            _nubIndex = nubIndex;
            _required = required;
        }

        /// <summary>
        /// The name of the control point.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The nub index of the control point's parameters.
        /// </summary>
        public ushort NubIndex
        {
            get { return _nubIndex; }
        }

        /// <summary>
        /// True when every set must give a parameter for this control point.
        /// </summary>
        public bool Required
        {
            get { return _required; }
        }
    }
}
