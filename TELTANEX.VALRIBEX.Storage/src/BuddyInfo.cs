namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Where one buddy of an ISVBuddiesEx variable is: the address of its object within the
    /// same device and its parameter ID.
    /// </summary>
    public class BuddyInfo
    {
        private uint _objectID;
        private int _svID;

        public BuddyInfo(uint objectID, int svID)
        {
            _objectID = objectID;
            _svID = svID;
        }

        /// <summary>
        /// The object address (as in IQNetAddress.Obj) of the object holding the buddy.
        /// </summary>
        public uint ObjectID
        {
            get { return _objectID; }
        }

        /// <summary>
        /// The buddy's parameter ID in that object.
        /// </summary>
        public int SVID
        {
            get { return _svID; }
        }
    }
}
