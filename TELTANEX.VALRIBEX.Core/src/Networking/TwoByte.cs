using System;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// A 16 bit value seen as two bytes. b0 is the least significant byte, as in FourByte.
    /// </summary>
    public class TwoByte
    {
        public byte b0;
        public byte b1;

        public TwoByte(ushort value)
        {
            uval = value;
        }

        /// <summary>
        /// Takes the bytes in index order: bytes[0] becomes b0.
        /// </summary>
        public TwoByte(byte[] bytes)
        {
            b0 = bytes[0];
            b1 = bytes[1];
        }

        public ushort uval
        {
            get { return (ushort)(b1 << 8 | b0); }
            set
            {
                b0 = (byte)value;
                b1 = (byte)(value >> 8);
            }
        }

        public byte this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return b0;
                    case 1: return b1;
                }
                throw new IndexOutOfRangeException();
            }
        }
    }
}
