using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The payload of attribute messages (get, set and the answer): the number of attributes,
    /// then each attribute's ID and typed value (see IQWriter.WriteValue). In a get request the
    /// values are placeholders.
    /// FromByteArray leaves each value as the bytes it came in; Twiddle turns them into values of
    /// their types.
    /// </summary>
    public class M_IQINFO_GETATTRIBUTES : M_IQMESSAGE
    {
        public ATTRIB_DATA[] Attributes = new ATTRIB_DATA[0];

        public M_IQINFO_GETATTRIBUTES()
        {
        }

        public M_IQINFO_GETATTRIBUTES(ATTRIB_DATA[] attributes)
        {
            Attributes = attributes ?? new ATTRIB_DATA[0];
        }

        public override byte[] ToByteArray()
        {
            IQWriter w = new IQWriter();
            w.Write((ushort)Attributes.Length);
            foreach (ATTRIB_DATA a in Attributes)
            {
                w.Write(a.ID);
                w.WriteValue(a.Type, a.Val);
            }
            return w.ToArray();
        }

        public override void FromByteArray(byte[] data)
        {
            IQReader r = new IQReader(data);
            Attributes = new ATTRIB_DATA[r.ReadUInt16()];
            for (int i = 0; i < Attributes.Length; i++)
            {
                Attributes[i].ID = r.ReadUInt16();
                int start = data.Length - r.Remaining;
                eSvValueTypes type;
                r.ReadValue(out type);
                Attributes[i].Type = type;
                Attributes[i].Val = new IQReader(data, start).ReadBytes(data.Length - r.Remaining - start);
            }
        }

        /// <summary>
        /// Turns the values FromByteArray left as bytes into values of their types.
        /// </summary>
        public void Twiddle()
        {
            for (int i = 0; i < Attributes.Length; i++)
            {
                byte[] raw = Attributes[i].Val as byte[];
                if (raw != null)
                {
                    eSvValueTypes type;
                    Attributes[i].Val = new IQReader(raw).ReadValue(out type);
                }
            }
        }
    }
}
