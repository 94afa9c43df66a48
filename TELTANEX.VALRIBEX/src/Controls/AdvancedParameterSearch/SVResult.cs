using System.Collections.Generic;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Result for one state variable (class id plus SV id), collecting the addresses on each node
    /// where it was found.
    /// </summary>
    public class SVResult : AdvResult<SVAddress>
    {
        private ushort _classId;
        private ushort _svId;

        public SVResult(StateVariable sv)
            : base()
        {
            // The key is the address built with node 0, so the same SV from different nodes shares
            // one key.
            SVAddress temp = new SVAddress(0, sv.ClassID, sv.ID);
            _id = temp.Address;
            _svId = sv.ID;
            _classId = sv.ClassID;
            _name = sv.Name;
        }

        public ushort SVClassId
        {
            get { return _classId; }
        }

        public ushort SVId
        {
            get { return _svId; }
        }

        /// <summary>
        /// Assumes the dictionary exists, which holds because this class only uses the base
        /// constructor that creates it.
        /// </summary>
        public override SVAddress GetItem(ulong id)
        {
            SVAddress retVal = null;
            _itemDict.TryGetValue(id, out retVal);

            return retVal;
        }

        public override void AddItem(ulong id, SVAddress item)
        {
            if (!(_itemDict.ContainsKey(id)))
            {
                _itemDict.Add(id, item);
            }
        }

        #region LatestChangeAdvanceSearch Features
        /// <summary>
        /// Returns addresses of assigned items of this SV's class and id that are not already in
        /// this result; items of other SVs are skipped.
        /// </summary>
        public List<SVAddress> GetNotMatching(List<StateVariableItem> svisToMatch )
        {
             List<SVAddress> retList = new List<SVAddress>();
             SVAddress svToMatch;
            foreach (StateVariableItem svi in svisToMatch)
            {
                if (svi.svClassID == this.SVClassId)
                {
                    if (svi.svID == this.SVId)
                    {
                        svToMatch = new SVAddress(svi.NodeAddr, svi.iAddr.obj, svi.svID);
                        if (!(_itemDict.ContainsKey(svToMatch.Address)))
                        {
                            retList.Add(svToMatch);
                        }
                    }
                }
            }
            return retList;
        }
        #endregion

        // (from UAT 7/7) SV followed by bad chars SV shows up in the listview
        // along with other valid SV's so when drag and dropping is done,
        // the valid SV's wouldn't be found.
        // this is due to not checking for _itemDict count > 0 and that the 
        // SVAddress not be null.
        public ulong GetFirstKey()
        {
            // Skips a zero key and a null address and returns 0 when none is usable, so callers
            // must not index Values with the result blindly.
            foreach (KeyValuePair<ulong, SVAddress> item in _itemDict)
            {
                if (item.Key != 0 && item.Value != null)
                {
                    return item.Key;
                }
            }
            return 0;
        }

    }
}
