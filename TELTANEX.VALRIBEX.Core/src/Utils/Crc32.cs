namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// CRC-32 (the IEEE 802.3 polynomial, reflected) of text, used to tell cheaply whether a
    /// string changed.
    /// </summary>
    public class Crc32
    {
        private static readonly uint[] _table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        /// <summary>
        /// Continues the CRC in crc over the characters of s (each taken as its low byte); start
        /// with crc = 0.
        /// </summary>
        public void StringCrc32(string s, ref uint crc)
        {
            uint c = ~crc;
            foreach (char ch in s)
            {
                c = _table[(c ^ (byte)ch) & 0xFF] ^ (c >> 8);
            }
            crc = ~c;
        }
    }
}
