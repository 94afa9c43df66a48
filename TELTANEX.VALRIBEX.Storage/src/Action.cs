namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// One entry of a device's venue action table: what the device does locally when a venue
    /// recall with this entry's number is sent to it (for example recall its own preset 3).
    /// </summary>
    public class Action
    {
        private string _sLocalRecall;
        private ushort _recallNumber;
        private byte _vdIndex;
        private eAction _localAction;

        /// <param name="sLocalRecall">Name of what is recalled, e.g. the preset's name</param>
        /// <param name="recallNumber">Recall number the entry is found by</param>
        /// <param name="vdIndex">Virtual device that performs the action</param>
        /// <param name="localAction">What the device does</param>
        public Action(string sLocalRecall, ushort recallNumber, byte vdIndex, eAction localAction)
        {
            _sLocalRecall = sLocalRecall;
            _recallNumber = recallNumber;
            _vdIndex = vdIndex;
            _localAction = localAction;
        }

        /// <summary>
        /// Name of what is recalled, e.g. the local preset's name; follows a renamed preset.
        /// </summary>
        public string sLocalRecall
        {
            get { return _sLocalRecall; }
            set { _sLocalRecall = value; }
        }

        public ushort RecallNumber
        {
            get { return _recallNumber; }
        }

        public byte VdIndex
        {
            get { return _vdIndex; }
        }

        public eAction LocalAction
        {
            get { return _localAction; }
        }
    }
}
