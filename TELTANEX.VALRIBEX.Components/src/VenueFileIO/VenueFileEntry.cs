using System;
using System.IO;
using System.Security.Cryptography;

namespace TELTANEX.VALRIBEX.Components.VenueFileIO
{
    /// <summary>
    /// The kind of a venue file section. The writer and the reader name six sections two ways;
    /// each pair stands for the same section.
    /// </summary>
    public enum EntryType : byte
    {
        Header = 0,
        VenueRecalls,
        AccessControl,
        DeviceGroup,
        Device,
        CustomControlPanel,
        MasterControlPanel,
        ImageLibrarian,
        WindowSets,
        VenueModel,
        VenueViewModel = VenueModel,
        VenueView,
        VenueViews = VenueView,
        Scheduler,
        SchedulerModel = Scheduler,
        LogicStatements,
        LogicStatement = LogicStatements,
        VenueDataStorage,
        VenueStorage = VenueDataStorage,
        CompositeGroupings,
        CompositeTree = CompositeGroupings,
    }

    /// <summary>
    /// A record of the venue file's table of contents, 33 bytes: the section's kind (1 byte), the
    /// offset (8) and size (8) of its compressed data in the file, and the MD5 hash (16) of its
    /// uncompressed XML. Numbers are little-endian.
    /// </summary>
    public class VenueFileEntry
    {
        public const int Size = 33;

        private EntryType _type;
        private long _dataIndex;
        private long _dataSize;
        private Guid _hashValue;

        public VenueFileEntry(EntryType type)
        {
            _type = type;
        }

        public EntryType Type
        {
            get { return _type; }
        }

        public long DataIndex
        {
            get { return _dataIndex; }
            set { _dataIndex = value; }
        }

        public long DataSize
        {
            get { return _dataSize; }
            set { _dataSize = value; }
        }

        /// <summary>
        /// The MD5 hash of the section's XML (as 16 bytes in a Guid, so hashes compare by value).
        /// </summary>
        public Guid HashValue
        {
            get { return _hashValue; }
        }

        /// <summary>
        /// Hashes the whole stream, whatever its position.
        /// </summary>
        public void CalculateHash(MemoryStream stream)
        {
            using (MD5 md5 = MD5.Create())
            {
                _hashValue = new Guid(md5.ComputeHash(stream.ToArray()));
            }
        }

        public byte[] ToByteArray()
        {
            byte[] bytes = new byte[Size];
            bytes[0] = (byte)_type;
            BitConverter.GetBytes(_dataIndex).CopyTo(bytes, 1);
            BitConverter.GetBytes(_dataSize).CopyTo(bytes, 9);
            _hashValue.ToByteArray().CopyTo(bytes, 17);
            return bytes;
        }

        public static VenueFileEntry FromByteArray(byte[] bytes)
        {
            VenueFileEntry entry = new VenueFileEntry((EntryType)bytes[0]);
            entry._dataIndex = BitConverter.ToInt64(bytes, 1);
            entry._dataSize = BitConverter.ToInt64(bytes, 9);
            byte[] hash = new byte[16];
            Array.Copy(bytes, 17, hash, 0, 16);
            entry._hashValue = new Guid(hash);
            return entry;
        }
    }
}
