using System;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The 16 byte identity a device keeps whatever its address; messages that change the
    /// address (SetAddress, Reset) name the device by it. Equal when all bytes are equal.
    /// </summary>
    public class GUID_BLOCK_TYPE
    {
        public const int SIZE = 16;

        public byte[] Guid;

        public GUID_BLOCK_TYPE()
        {
            Guid = new byte[SIZE];
        }

        public GUID_BLOCK_TYPE(byte[] guid)
        {
            Guid = new byte[SIZE];
            if (guid != null)
            {
                Array.Copy(guid, Guid, Math.Min(SIZE, guid.Length));
            }
        }

        public override bool Equals(object obj)
        {
            GUID_BLOCK_TYPE other = obj as GUID_BLOCK_TYPE;
            if (other == null)
            {
                return false;
            }
            for (int i = 0; i < SIZE; i++)
            {
                if (Guid[i] != other.Guid[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return BitConverter.ToInt32(Guid, 0) ^ BitConverter.ToInt32(Guid, 12);
        }

        public override string ToString()
        {
            return BitConverter.ToString(Guid);
        }
    }
}
