using System;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Marks a device plug-in class with the device and software certification it passed (0 when
    /// none).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CertificationNode : Attribute
    {
        private ushort _filterDevice;
        private ushort _filterSoftware;

        public CertificationNode(ushort filterDevice, ushort filterSoftware)
        {
            _filterDevice = filterDevice;
            _filterSoftware = filterSoftware;
        }

        public ushort FilterDevice
        {
            get { return _filterDevice; }
        }

        public ushort FilterSoftware
        {
            get { return _filterSoftware; }
        }
    }
}
