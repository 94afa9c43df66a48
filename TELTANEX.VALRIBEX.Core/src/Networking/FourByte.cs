using System;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// A 32 bit value seen as four bytes. b0 is the least significant byte, so an object address
    /// written "b2.b1.b0" reads most significant first.
    /// </summary>
    public class FourByte
    {
        public byte b0;
        public byte b1;
        public byte b2;
        public byte b3;

        public FourByte()
        {
        }

        public FourByte(uint value)
        {
            uval = value;
        }

        /// <summary>
        /// Takes the bytes in index order: bytes[0] becomes b0.
        /// </summary>
        public FourByte(byte[] bytes)
        {
            b0 = bytes[0];
            b1 = bytes[1];
            b2 = bytes[2];
            b3 = bytes[3];
        }

        public uint uval
        {
            get { return (uint)(b3 << 24 | b2 << 16 | b1 << 8 | b0); }
            set
            {
                b0 = (byte)value;
                b1 = (byte)(value >> 8);
                b2 = (byte)(value >> 16);
                b3 = (byte)(value >> 24);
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
                    case 2: return b2;
                    case 3: return b3;
                }
                throw new IndexOutOfRangeException();
            }
        }
    }
}
