/*
 * Converts a BOOTP/DHCP message between a raw byte array and the fields of a struct, and renders
 * it as text for inspection. FromByteArray reads the fixed 240-byte header through the FourByte
 * and TwoByte helpers, then makes two passes over the options area. CountOptions sizes the options
 * array, and FillOptions then parses into it, so the order of those two calls matters. ToByteArray
 * does the reverse: it sizes the output from the stored option lengths, then writes the header,
 * each option and a closing 255. DHCPOption holds one parsed option and reads itself from an
 * offset that the message passes in.
 */
using System;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// One DHCP option in type-length-value form: a code byte, a length byte, then that many value
    /// bytes.
    /// </summary>
    public struct DHCPOption
    {
        /// <summary>
        /// Code byte. The parser treats 0 as padding and 255 as the end marker, so neither value is
        /// stored as an option.
        /// </summary>
        byte _option;
        byte _length;
        /// <summary>
        /// Setting length and value separately does not keep them in step: ToByteArray copies
        /// length bytes from value, while ToString walks value.Length.
        /// </summary>
        byte[] _value;

        public byte option
        {
            get { return _option; }
            set { _option = value; }
        }

        public byte length
        {
            get { return _length; }
            set { _length = value; }
        }

        public byte[] value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Reads the option starting at index j; the caller must ensure j + 2 + length fits in msg
        /// or Array.Copy throws.
        /// </summary>
        internal void FromByteArray(byte[] msg, int j)
        {
            option = msg[j];
            length = msg[j + 1];
            // A length of 0 gives an empty array, and nothing is copied.
            value = new byte[(int)length];
            System.Array.Copy(msg, j + 2, value, 0, (int)length);
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendLine("option:      " + option.ToString());
            sb.AppendLine("length:      " + length.ToString());

            sb.Append("value:       ");
            // A zero-length value writes nothing after the label and no line break.
            for (int i = 0; i < value.Length; i++)
            {
                // Each byte prints as two lowercase hex digits joined by dashes; for example,
                // bytes 1, 3 and 6 print as 01-03-06.
                sb.Append(value[i].ToString("x2"));

                if (i < value.Length - 1)
                {
                    sb.Append("-");
                }
                else
                {
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// BOOTP/DHCP message layout. The constants are byte offsets of the fixed header, whose 236
    /// bytes end at MAGIC; options start after the four-byte magic cookie at 240.
    /// </summary>
    public struct DHCPMessage
    {
        public const int OP = 0;
        public const int HTYPE = 1;
        public const int HLEN = 2;
        public const int HOPS = 3;
        public const int XID = 4;
        public const int SECS = 8;
        public const int FLAGS = 10;
        public const int CIADDR = 12;
        public const int YIADDR = 16;
        public const int SIADDR = 20;
        public const int GIADDR = 24;
        /// <summary>
        /// Each offset follows from the one before it plus that field's size: CHADDR 28 + 16 =
        /// SNAME 44, 44 + 64 = FNAME 108, and 108 + 128 = MAGIC 236.
        /// </summary>
        public const int CHADDR_SIZE = 16;
        public const int CHADDR = 28;
        public const int SNAME_SIZE = 64;
        public const int SNAME = 44;
        public const int FNAME_SIZE = 128;
        public const int FNAME = 108;
        public const int MAGIC = 236;
        public const int OPTIONS_START = 240;
        #region Fields
        byte _op;
        byte _htype;
        byte _hlen;
        byte _hops;
        UInt32 _xid;
        UInt16 _secs;
        UInt16 _flags;
        UInt32 _ciaddr;
        UInt32 _yiaddr;
        UInt32 _siaddr;
        UInt32 _giaddr;
        /// <summary>
        /// These arrays stay null in a default struct until FromByteArray or a setter assigns them,
        /// and ToByteArray and ToString index into them.
        /// </summary>
        byte[] _chaddr;
        byte[] _sname;
        byte[] _file;
        /// <summary>
        /// The cookie is stored and written back as it is; its value is never checked.
        /// </summary>
        UInt32 _magic;
        /// <summary>
        /// Holds only real options, in wire order; pad bytes and the 255 marker are not kept.
        /// </summary>
        DHCPOption[] _options;
        #endregion

        #region Properties
        public byte op
        {
            get { return _op; }
            set { _op = value; }
        }

        public byte htype
        {
            get { return _htype; }
            set { _htype = value; }
        }

        public byte hlen
        {
            get { return _hlen; }
            set { _hlen = value; }
        }

        public byte hops
        {
            get { return _hops; }
            set { _hops = value; }
        }

        public UInt32 xid
        {
            get { return _xid; }
            set { _xid = value; }
        }

        public UInt16 secs
        {
            get { return _secs; }
            set { _secs = value; }
        }

        public UInt16 flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public UInt32 ciaddr
        {
            get { return _ciaddr; }
            set { _ciaddr = value; }
        }

        public UInt32 yiaddr
        {
            get { return _yiaddr; }
            set { _yiaddr = value; }
        }

        public UInt32 siaddr
        {
            get { return _siaddr; }
            set { _siaddr = value; }
        }

        public UInt32 giaddr
        {
            get { return _giaddr; }
            set { _giaddr = value; }
        }

        public byte[] chaddr
        {
            get { return _chaddr; }
            set { _chaddr = value; }
        }

        public byte[] sname
        {
            get { return _sname; }
            set { _sname = value; }
        }

        public byte[] file
        {
            get { return _file; }
            set { _file = value; }
        }

        public UInt32 magic
        {
            get { return _magic; }
            set { _magic = value; }
        }

        public DHCPOption[] options
        {
            get { return _options; }
            set { _options = value; }
        }
        #endregion

        /// <summary>
        /// Overwrites every field, including the options array, so nothing from an earlier parse
        /// survives.
        /// </summary>
        public void FromByteArray(byte[] msg)
        {
            if (msg == null)
            {
                throw new ArgumentNullException("msg");
            }

            // Anything shorter than 240 bytes lacks the magic cookie, so it is rejected before any
            // field is read.
            if (msg.Length < OPTIONS_START)
            {
                throw new ArgumentException("DHCP message is shorter than its fixed header.", "msg");
            }

            op = msg[OP];
            htype = msg[HTYPE];
            hlen = msg[HLEN];
            hops = msg[HOPS];

            // Multi-byte fields go through FourByte and TwoByte, so their byte order is whatever
            // those types use, and ToByteArray uses the same types.
            xid = MakeUintFrom4bytes(msg, XID);
            secs = MakeUintFrom2bytes(msg, SECS);
            flags = MakeUintFrom2bytes(msg, FLAGS);

            ciaddr = MakeUintFrom4bytes(msg, CIADDR);
            yiaddr = MakeUintFrom4bytes(msg, YIADDR);
            siaddr = MakeUintFrom4bytes(msg, SIADDR);
            giaddr = MakeUintFrom4bytes(msg, GIADDR);

            // New arrays are created on every call, so arrays that callers obtained earlier are
            // left unchanged.
            chaddr = new byte[CHADDR_SIZE];
            System.Array.Copy(msg, CHADDR, chaddr, 0, CHADDR_SIZE);

            sname = new byte[SNAME_SIZE];
            System.Array.Copy(msg, SNAME, sname, 0, SNAME_SIZE);

            file = new byte[FNAME_SIZE];
            System.Array.Copy(msg, FNAME, file, 0, FNAME_SIZE);

            magic = MakeUintFrom4bytes(msg, MAGIC);

            // The options are counted first so the array has an exact size, then filled in a
            // second pass over the same bytes.
            options = new DHCPOption[CountOptions(msg)];
            // FillOptions writes into the existing array, so it must run after the array is
            // created with CountOptions' result.
            FillOptions(msg);
        }

        /// <summary>
        /// Each option takes its value plus two bytes for code and length, and one more byte holds
        /// the closing 255. For example two options of length 4 and 1 give 240 + 6 + 3 + 1 = 250
        /// bytes.
        /// </summary>
        public byte[] ToByteArray()
        {
            // A length byte is at most 255, so each option adds between 2 and 257 bytes.
            int total_options_length_minus_padding = 0;
            for (int i = 0; i < options.Length; i++)
            {
                total_options_length_minus_padding += options[i].length + 2;
            }

            int msg_length = OPTIONS_START + total_options_length_minus_padding + 1;

            byte[] msg = new byte[msg_length];

            msg[OP] = op;
            msg[HTYPE] = htype;
            msg[HLEN] = hlen;
            msg[HOPS] = hops;
            Int32ToArray(xid, msg, XID);
            Int16ToArray(secs, msg, SECS);
            Int16ToArray(flags, msg, FLAGS);
            Int32ToArray(ciaddr, msg, CIADDR);
            Int32ToArray(yiaddr, msg, YIADDR);
            Int32ToArray(siaddr, msg, SIADDR);
            Int32ToArray(giaddr, msg, GIADDR);
            // chaddr, sname and file must hold at least 16, 64 and 128 bytes; a shorter array
            // makes Array.Copy throw.
            System.Array.Copy(chaddr, 0, msg, CHADDR, CHADDR_SIZE);
            System.Array.Copy(sname, 0, msg, SNAME, SNAME_SIZE);
            System.Array.Copy(file, 0, msg, FNAME, FNAME_SIZE);
            Int32ToArray(magic, msg, MAGIC);

            // Options are written back to back from offset 240, with no pad bytes, even if the
            // parsed message had them.
            int index = OPTIONS_START;
            for (int i = 0; i < options.Length; i++)
            {
                msg[index++] = options[i].option;
                msg[index++] = options[i].length;
                // Copies exactly length bytes, so value must hold at least that many or Array.Copy
                // throws.
                System.Array.Copy(options[i].value, 0, msg, index, options[i].length);
                index += options[i].length;
            }

            // 255 is the end-option marker; no padding is added after it.
            msg[index] = 255;

            return msg;
        }

        /// <summary>
        /// Writes fb[0] through fb[3] to msg[c] through msg[c + 3], the mirror of
        /// MakeUintFrom4bytes.
        /// </summary>
        private void Int32ToArray(UInt32 p, byte[] msg, int c)
        {
            FourByte fb = new FourByte(p);
            msg[c] = fb[0];
            msg[c + 1] = fb[1];
            msg[c + 2] = fb[2];
            msg[c + 3] = fb[3];
        }

        private void Int16ToArray(UInt16 p, byte[] msg, int c)
        {
            TwoByte tb = new TwoByte(p);
            msg[c] = tb[0];
            msg[c + 1] = tb[1];
        }

        /// <summary>
        /// Walks the same bytes as CountOptions and skips pad bytes the same way. It stops after
        /// options.Length entries, so it never reaches the end marker or the truncated option where
        /// counting stopped.
        /// </summary>
        private void FillOptions(byte[] msg)
        {
            int index = OPTIONS_START;
            for (int i = 0; i < options.Length; i++)
            {
                while (msg[index] == 0)
                {
                    index++;
                }
                // options[i] is an array element, so calling the struct method updates the stored
                // option in place.
                options[i].FromByteArray(msg, index);
                // Moves past the code, length and value bytes; for example, an option of length 4
                // at 240 puts the next one at 246.
                index += options[i].length + 2;
            }
        }

        private int CountOptions(byte[] msg)
        {
            int count = 0;

            // Stops at the 255 end marker, at the end of the buffer, or at an option whose
            // declared length runs past the buffer, which keeps FillOptions within bounds.
            for (int j = OPTIONS_START; j < msg.Length && msg[j] != 255; j += msg[j] == 0 ? 1 : msg[j + 1] + 2)
            {
                // A pad byte is passed over without being counted, and the loop step moves j
                // forward by one.
                if (msg[j] == 0)
                {
                    continue;
                }

                // The first test catches a code byte in the last position, which has no length
                // byte to read.
                if (j + 1 >= msg.Length || j + 2 + msg[j + 1] > msg.Length)
                {
                    break;
                }

                count++;
            }

            return count;
        }

        /// <summary>
        /// The header offsets plus four are all within 240 bytes, which FromByteArray has already
        /// checked, so this copy stays in bounds there.
        /// </summary>
        UInt32 MakeUintFrom4bytes(byte[] msg, int start)
        {
            byte[] temporary = new byte[4];
            System.Array.Copy(msg, start, temporary, 0, 4);

            FourByte fb = new FourByte(temporary);
            return fb.uval;
        }

        UInt16 MakeUintFrom2bytes(byte[] msg, int start)
        {
            byte[] temporary = new byte[2];
            System.Array.Copy(msg, start, temporary, 0, 2);

            TwoByte fb = new TwoByte(temporary);
            return fb.uval;
        }

        /// <summary>
        /// Length of a zero-terminated field, capped at max when no zero byte is found.
        /// </summary>
        int strnlen(byte[] sname, int max)
        {
            int sname_length = 0;
            while (sname_length < max && sname[sname_length] != 0)
            {
                sname_length++;
            }
            return sname_length;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // base.ToString() puts the type name on the first line, before the fields.
            sb.AppendLine(base.ToString());

            sb.AppendLine("op:      " + op.ToString());
            sb.AppendLine("htype:   " + htype.ToString());
            sb.AppendLine("hlen:    " + hlen.ToString());
            sb.AppendLine("hops:    " + hops.ToString());

            sb.AppendLine("xid:     " + xid.ToString());
            sb.AppendLine("secs:    " + secs.ToString());
            sb.AppendLine("flags:   " + flags.ToString());

            // IPAddress takes the stored value as is, so the dotted form depends on how FourByte
            // ordered the bytes.
            sb.AppendLine("ciaddr:  " + (new System.Net.IPAddress(ciaddr)).ToString());
            sb.AppendLine("yiaddr:  " + (new System.Net.IPAddress(yiaddr)).ToString());
            sb.AppendLine("siaddr:  " + (new System.Net.IPAddress(siaddr)).ToString());
            sb.AppendLine("giaddr:  " + (new System.Net.IPAddress(giaddr)).ToString());

            sb.Append("chaddr:  {");
            // Only the first six bytes of the hardware address are shown, whatever hlen says.
            for (int i = 0; i < 6; i++)
            {
                // Needs chaddr to hold at least six bytes.
                sb.Append(chaddr[i].ToString("x2"));

                if (i < 5)
                {
                    sb.Append("-");
                }
                else
                {
                    sb.AppendLine("}");
                }
            }

            // Only the bytes before the first zero are decoded as UTF-8, so trailing zero padding
            // does not appear in the text.
            System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();

            sb.AppendLine("sname:   " + enc.GetString(sname, 0, strnlen(sname, SNAME_SIZE)));
            sb.AppendLine("file:    " + enc.GetString(file, 0, strnlen(file, FNAME_SIZE)));

            // The cookie prints as eight hex digits, with leading zeros.
            sb.AppendLine("magic:   " + magic.ToString("x8"));

            // An option with a non-empty value already ends its text with a line break, so
            // AppendLine leaves a blank line after it.
            for (int i = 0; i < options.Length; i++)
            {
                sb.AppendLine(options[i].ToString());
            }

            return sb.ToString();
        }
    }
}
