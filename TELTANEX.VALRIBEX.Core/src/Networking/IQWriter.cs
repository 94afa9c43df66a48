using System;
using System.IO;
using System.Net;
using System.Text;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// Builds the bytes of a message. Numbers go most significant byte first; a string or a
    /// byte block is its length (two bytes) followed by its bytes (UTF-8 for strings); a typed
    /// value is its eSvValueTypes byte followed by the value in that type.
    /// </summary>
    public class IQWriter
    {
        private readonly MemoryStream _stream = new MemoryStream();

        public void Write(byte value)
        {
            _stream.WriteByte(value);
        }

        public void Write(bool value)
        {
            _stream.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void Write(ushort value)
        {
            _stream.WriteByte((byte)(value >> 8));
            _stream.WriteByte((byte)value);
        }

        public void Write(uint value)
        {
            Write((ushort)(value >> 16));
            Write((ushort)value);
        }

        public void Write(int value)
        {
            Write((uint)value);
        }

        public void Write(float value)
        {
            Write(BitConverter.ToUInt32(BitConverter.GetBytes(value), 0));
        }

        public void Write(double value)
        {
            ulong bits = (ulong)BitConverter.DoubleToInt64Bits(value);
            Write((uint)(bits >> 32));
            Write((uint)bits);
        }

        public void Write(string value)
        {
            WriteBlock(Encoding.UTF8.GetBytes(value ?? ""));
        }

        /// <summary>
        /// A byte block with its length in front.
        /// </summary>
        public void WriteBlock(byte[] value)
        {
            value = value ?? new byte[0];
            Write((ushort)value.Length);
            WriteBytes(value);
        }

        /// <summary>
        /// Bytes as they are, without a length (for fixed-size fields such as a GUID).
        /// </summary>
        public void WriteBytes(byte[] value)
        {
            _stream.Write(value, 0, value.Length);
        }

        public void Write(IQNetAddress address)
        {
            address = address ?? new IQNetAddress();
            Write(address.node);
            Write(address.vd);
            Write(address.Obj);
        }

        /// <summary>
        /// An IPv4 address as its four bytes; none as 0.0.0.0.
        /// </summary>
        public void Write(IPAddress address)
        {
            WriteBytes(address == null ? new byte[4] : address.GetAddressBytes());
        }

        /// <summary>
        /// A value with its type in front; val is converted to the type.
        /// </summary>
        public void WriteValue(eSvValueTypes type, object val)
        {
            Write((byte)type);
            switch (type)
            {
                case eSvValueTypes.Null:
                    break;
                case eSvValueTypes.SV_DT_UINT8:
                case eSvValueTypes.Enumeration:
                    Write(Convert.ToByte(val ?? 0));
                    break;
                case eSvValueTypes.VT_BOOL:
                    Write(Convert.ToBoolean(val ?? false));
                    break;
                case eSvValueTypes.SV_DT_UINT16:
                    Write(Convert.ToUInt16(val ?? 0));
                    break;
                case eSvValueTypes.SV_DT_INT:
                    Write(Convert.ToInt32(val ?? 0));
                    break;
                case eSvValueTypes.SV_DT_UNSIGNED:
                case eSvValueTypes.Bitmap:
                    Write(Convert.ToUInt32(val ?? 0));
                    break;
                case eSvValueTypes.SV_DT_FLOAT:
                    Write(Convert.ToSingle(val ?? 0));
                    break;
                case eSvValueTypes.PARAM:
                    Write(Convert.ToDouble(val ?? 0));
                    break;
                case eSvValueTypes.SV_DT_STRING:
                    Write(val == null ? "" : val.ToString());
                    break;
                case eSvValueTypes.SvTypeBlob:
                    WriteBlock(val as byte[]);
                    break;
                default:
                    throw new ArgumentException("Unknown value type " + type);
            }
        }

        public byte[] ToArray()
        {
            return _stream.ToArray();
        }
    }
}
