using System;
using System.Collections.Generic;
using System.Text;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The HiQnet message that sets parameters to their current values, as text a third-party
    /// controller can send as it is: the message bytes as two-digit hexadecimal numbers separated
    /// by commas. All parameters go into one message addressed to the object of the first item,
    /// so the items should all be parameters of that object.
    ///
    /// The message is a HiQnet version 2 message: a 25 byte header (version, header length,
    /// message length, source and destination address, message ID, flags, hop count, sequence
    /// number) and the payload, all numbers most significant byte first. Without percent it is a
    /// MultiParamSet (0x0100) carrying each value in its own data type; with percent it is a
    /// ParamSetPercent (0x0102) carrying each value as its position in the parameter's range, a
    /// 1.15 fixed point number (0x7FFF is the top of the range), which the device converts with
    /// the parameter's own control law. Items without a state variable are left out.
    /// </summary>
    public class HiQnetString
    {
        private const byte VERSION = 0x02;
        private const byte HEADER_LENGTH = 25;
        private const ushort MULTI_PARAM_SET = 0x0100;
        private const ushort PARAM_SET_PERCENT = 0x0102;
        private const byte HOP_COUNT = 0x05;
        private const ushort SEQUENCE_NUMBER = 0x0001;

        // HiQnet data types
        private const byte DT_UBYTE = 1;
        private const byte DT_UWORD = 3;
        private const byte DT_LONG = 4;
        private const byte DT_ULONG = 5;
        private const byte DT_FLOAT32 = 6;
        private const byte DT_FLOAT64 = 7;
        private const byte DT_BLOCK = 8;
        private const byte DT_STRING = 9;

        private readonly byte[] _message;

        /// <param name="items">The parameters to set, all of one object</param>
        /// <param name="percent">True for a ParamSetPercent message, false for a MultiParamSet message</param>
        public HiQnetString(List<StateVariableItem> items, bool percent)
        {
            List<byte> payload = new List<byte>();
            ushort count = 0;
            IQNetAddress destination = null;
            foreach (StateVariableItem svi in items)
            {
                StateVariable sv = svi == null ? null : svi.SV;
                if (sv == null || (!percent && sv.DataType == eSvValueTypes.Null))
                {
                    continue;
                }
                if (destination == null)
                {
                    destination = svi.iAddr;
                }
                AddWord(payload, svi.svID);
                if (percent)
                {
                    AddWord(payload, (ushort)Math.Round(sv.UnitPosition * 0x7FFF));
                }
                else
                {
                    AddValue(payload, sv);
                }
                count++;
            }

            List<byte> message = new List<byte>();
            message.Add(VERSION);
            message.Add(HEADER_LENGTH);
            AddLong(message, (uint)(HEADER_LENGTH + 2 + payload.Count));
            // No reply is asked for, so the message leaves from address 0.
            AddAddress(message, new IQNetAddress());
            AddAddress(message, destination ?? new IQNetAddress());
            AddWord(message, percent ? PARAM_SET_PERCENT : MULTI_PARAM_SET);
            AddWord(message, 0);
            message.Add(HOP_COUNT);
            AddWord(message, SEQUENCE_NUMBER);
            AddWord(message, count);
            message.AddRange(payload);
            _message = message.ToArray();
        }

        /// <summary>
        /// The message as two-digit hexadecimal bytes separated by commas, such as "02,19,00".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(_message.Length * 3);
            for (int i = 0; i < _message.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                sb.Append(_message[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends the data type and the current value of a parameter in that type.
        /// </summary>
        private static void AddValue(List<byte> bytes, StateVariable sv)
        {
            object value = sv.Value;
            switch (sv.DataType)
            {
                case eSvValueTypes.SV_DT_UINT8:
                case eSvValueTypes.Enumeration:
                    bytes.Add(DT_UBYTE);
                    bytes.Add((byte)Math.Round(sv.UnitValue));
                    break;
                case eSvValueTypes.VT_BOOL:
                    bytes.Add(DT_UBYTE);
                    bytes.Add((byte)(sv.UnitValue != 0 ? 1 : 0));
                    break;
                case eSvValueTypes.SV_DT_UINT16:
                    bytes.Add(DT_UWORD);
                    AddWord(bytes, (ushort)Math.Round(sv.UnitValue));
                    break;
                case eSvValueTypes.SV_DT_INT:
                    bytes.Add(DT_LONG);
                    AddLong(bytes, unchecked((uint)(int)Math.Round(sv.UnitValue)));
                    break;
                case eSvValueTypes.SV_DT_UNSIGNED:
                case eSvValueTypes.Bitmap:
                    bytes.Add(DT_ULONG);
                    AddLong(bytes, (uint)Math.Round(sv.UnitValue));
                    break;
                case eSvValueTypes.PARAM:
                    bytes.Add(DT_FLOAT64);
                    AddBigEndian(bytes, BitConverter.GetBytes(sv.UnitValue));
                    break;
                case eSvValueTypes.SV_DT_STRING:
                    // Unicode text with its terminating zero, preceded by its length in bytes.
                    byte[] text = Encoding.BigEndianUnicode.GetBytes((value == null ? "" : value.ToString()) + "\0");
                    bytes.Add(DT_STRING);
                    AddWord(bytes, (ushort)text.Length);
                    bytes.AddRange(text);
                    break;
                case eSvValueTypes.SvTypeBlob:
                    byte[] blob = value as byte[] ?? new byte[0];
                    bytes.Add(DT_BLOCK);
                    AddWord(bytes, (ushort)blob.Length);
                    bytes.AddRange(blob);
                    break;
                default:
                    bytes.Add(DT_FLOAT32);
                    AddBigEndian(bytes, BitConverter.GetBytes((float)sv.UnitValue));
                    break;
            }
        }

        /// <summary>
        /// Appends a HiQnet address: device address (2 bytes), virtual device (1 byte) and object
        /// address (3 bytes).
        /// </summary>
        private static void AddAddress(List<byte> bytes, IQNetAddress address)
        {
            AddWord(bytes, address.node);
            bytes.Add(address.vd);
            bytes.Add((byte)(address.Obj >> 16));
            bytes.Add((byte)(address.Obj >> 8));
            bytes.Add((byte)address.Obj);
        }

        private static void AddWord(List<byte> bytes, ushort value)
        {
            bytes.Add((byte)(value >> 8));
            bytes.Add((byte)value);
        }

        private static void AddLong(List<byte> bytes, uint value)
        {
            bytes.Add((byte)(value >> 24));
            bytes.Add((byte)(value >> 16));
            bytes.Add((byte)(value >> 8));
            bytes.Add((byte)value);
        }

        /// <summary>
        /// Appends bytes from BitConverter most significant byte first.
        /// </summary>
        private static void AddBigEndian(List<byte> bytes, byte[] value)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(value);
            }
            bytes.AddRange(value);
        }
    }
}
