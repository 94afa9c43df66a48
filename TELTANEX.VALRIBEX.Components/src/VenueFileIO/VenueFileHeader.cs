using System;

namespace TELTANEX.VALRIBEX.Components.VenueFileIO
{
    /// <summary>
    /// The first 12 bytes of a venue file: the number of table-of-contents entries that follow
    /// (4 bytes), the file format version (a 4-byte float) and the magic value that marks a venue
    /// file (4 bytes). Numbers are little-endian.
    /// </summary>
    public class VenueFileHeader
    {
        public const int Size = 12;

        private int _numberOfEntries;
        private float _version;
        private uint _magic;

        public VenueFileHeader(int numberOfEntries, float version, uint magic)
        {
            _numberOfEntries = numberOfEntries;
            _version = version;
            _magic = magic;
        }

        public int NumberOfEntries
        {
            get { return _numberOfEntries; }
        }

        public float Version
        {
            get { return _version; }
        }

        public uint Magic
        {
            get { return _magic; }
        }

        public byte[] ToByteArray()
        {
            byte[] bytes = new byte[Size];
            BitConverter.GetBytes(_numberOfEntries).CopyTo(bytes, 0);
            BitConverter.GetBytes(_version).CopyTo(bytes, 4);
            BitConverter.GetBytes(_magic).CopyTo(bytes, 8);
            return bytes;
        }

        public static VenueFileHeader FromByteArray(byte[] bytes)
        {
            return new VenueFileHeader(BitConverter.ToInt32(bytes, 0), BitConverter.ToSingle(bytes, 4), BitConverter.ToUInt32(bytes, 8));
        }
    }
}
