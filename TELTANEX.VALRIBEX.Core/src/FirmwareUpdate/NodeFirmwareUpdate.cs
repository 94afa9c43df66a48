using System;
using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.FirmwareUpdate
{
    /// <summary>
    /// The update of one device to a bundle: the blocks of the bundle's images in file order,
    /// how many the device has taken, and whom to tell about progress, success and failure
    /// (the controller's listeners for a callback left null).
    /// </summary>
    public class NodeFirmwareUpdate
    {
        private readonly ushort _address;
        private readonly BundleInfo _bundle;
        private readonly List<byte[]> _blocks = new List<byte[]>();
        private int _blocksTaken;
        internal DateTime LastSent;
        internal readonly UpdateDeviceStatusDelegate StatusCallback;
        internal readonly AbortUpdateProcessDelegate AbortCallback;
        internal readonly DeviceUpdateCompletedDelegate CompletedCallback;

        public NodeFirmwareUpdate(ushort address, UpdateDeviceStatusDelegate status, AbortUpdateProcessDelegate abort,
                                  DeviceUpdateCompletedDelegate completed, BundleInfo bundle)
        {
            _address = address;
            StatusCallback = status;
            AbortCallback = abort;
            CompletedCallback = completed;
            _bundle = bundle;
            if (bundle.parsedFiles != null)
            {
                foreach (string file in bundle.files)
                {
                    List<byte[]> fileBlocks = bundle.parsedFiles[file] as List<byte[]>;
                    if (fileBlocks != null)
                    {
                        _blocks.AddRange(fileBlocks);
                    }
                }
            }
            if (_blocks.Count == 0)
            {
                _blocks.Add(new byte[0]);
            }
        }

        public ushort Address
        {
            get { return _address; }
        }

        public BundleInfo Bundle
        {
            get { return _bundle; }
        }

        internal List<byte[]> Blocks
        {
            get { return _blocks; }
        }

        /// <summary>
        /// The number of blocks the device has taken.
        /// </summary>
        internal int BlocksTaken
        {
            get { return _blocksTaken; }
            set { _blocksTaken = value; }
        }

        public int CurrentProgressPercent
        {
            get { return _blocksTaken * 100 / _blocks.Count; }
        }
    }
}
