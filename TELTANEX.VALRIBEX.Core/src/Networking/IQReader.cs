/*
 * Reads values one after another from a byte array and keeps one read position, which each call
 * moves past the bytes it used. Multi-byte integers are big-endian. Every typed read goes through
 * ReadBytes, which does the only bounds check, so the caller must read fields in the order they
 * were written. A failed ReadBytes leaves the position unchanged, but a composite read such as
 * ReadUInt32 or ReadAddress can fail halfway, after some bytes are already consumed.
 */
using System;
using System.Net;
using System.Text;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// Reads the bytes of a message in the layout IQWriter writes. Reading past the end throws
    /// ArgumentException.
    /// </summary>
    public class IQReader
    {
        private readonly byte[] _data;
        private int _pos;

        public IQReader(byte[] data)
            : this(data, 0)
        {
        }

        public IQReader(byte[] data, int start)
        {
            // Null data is treated as empty, so every read of one byte or more throws.
            _data = data ?? new byte[0];
            _pos = start;
        }

        /// <summary>
        /// The number of bytes not read yet.
        /// </summary>
        public int Remaining
        {
            get { return _data.Length - _pos; }
        }

        public byte[] ReadBytes(int count)
        {
            if (count < 0 || count > Remaining)
            {
                throw new ArgumentException("The message is shorter than its fields.");
            }
            byte[] result = new byte[count];
            Array.Copy(_data, _pos, result, 0, count);
            _pos += count;
            return result;
        }

        public byte ReadByte()
        {
            return ReadBytes(1)[0];
        }

        public bool ReadBool()
        {
            return ReadByte() != 0;
        }

        public ushort ReadUInt16()
        {
            byte[] b = ReadBytes(2);
            // The first byte is the high one, so bytes 0x01 0x02 give 258.
            return (ushort)(b[0] << 8 | b[1]);
        }

        public uint ReadUInt32()
        {
            // C# evaluates operands left to right, so the first pair of bytes becomes the high
            // half.
            return (uint)ReadUInt16() << 16 | ReadUInt16();
        }

        public int ReadInt32()
        {
            return (int)ReadUInt32();
        }

        public float ReadSingle()
        {
            // The uint only carries the 32 bits. GetBytes and ToSingle use the same machine byte
            // order, so the bit pattern is kept.
            return BitConverter.ToSingle(BitConverter.GetBytes(ReadUInt32()), 0);
        }

        public double ReadDouble()
        {
            ulong high = ReadUInt32();
            ulong low = ReadUInt32();
            return BitConverter.Int64BitsToDouble((long)(high << 32 | low));
        }

        public string ReadString()
        {
            return Encoding.UTF8.GetString(ReadBlock());
        }

        public byte[] ReadBlock()
        {
            // A block is a two-byte length followed by that many bytes, so it holds at most 65535
            // bytes. A length of 0 gives an empty array.
            return ReadBytes(ReadUInt16());
        }

        public IQNetAddress ReadAddress()
        {
            ushort node = ReadUInt16();
            byte vd = ReadByte();
            // An address takes seven bytes: node (2), vd (1), then object (4).
            return new IQNetAddress(node, vd, ReadUInt32());
        }

        public IPAddress ReadIPAddress()
        {
            return new IPAddress(ReadBytes(4));
        }

        /// <summary>
        /// A value with its type in front, boxed as the type's .NET type (see eSvValueTypes).
        /// </summary>
        public object ReadValue(out eSvValueTypes type)
        {
            // The type byte is consumed before the switch. The out value is set even when the type
            // is unknown and the method throws.
            type = (eSvValueTypes)ReadByte();
            switch (type)
            {
                case eSvValueTypes.Null:
                    return null;
                case eSvValueTypes.SV_DT_UINT8:
                case eSvValueTypes.Enumeration:
                    return ReadByte();
                case eSvValueTypes.VT_BOOL:
                    return ReadBool();
                case eSvValueTypes.SV_DT_UINT16:
                    return ReadUInt16();
                case eSvValueTypes.SV_DT_INT:
                    return ReadInt32();
                case eSvValueTypes.SV_DT_UNSIGNED:
                case eSvValueTypes.Bitmap:
                    return ReadUInt32();
                case eSvValueTypes.SV_DT_FLOAT:
                    return ReadSingle();
                case eSvValueTypes.PARAM:
                    return ReadDouble();
                case eSvValueTypes.SV_DT_STRING:
                    return ReadString();
                case eSvValueTypes.SvTypeBlob:
                    return ReadBlock();
            }
            throw new ArgumentException("Unknown value type " + type);
        }
    }
}
