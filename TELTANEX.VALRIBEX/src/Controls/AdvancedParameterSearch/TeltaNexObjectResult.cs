/*
 * Specializes the search result for one storage object, with IQNetAddress items. The constructor
 * copies the object's class id, address number and name. It calls the parameterless base
 * constructor, so the dictionary exists before the overridden AddItem and GetItem use it without a
 * null check.
 */
using System;

using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    public class TeltaNexObjectResult : AdvResult<IQNetAddress>
    {
        private ushort _objClassId;
        private uint _objId;

        public TeltaNexObjectResult(Storage.Object obj)
            : base()
        {
            IQNetAddress temp = new IQNetAddress(obj.ClassID, obj.IQAddress.obj);
            _id = temp.obj;
            _objId = obj.IQAddress.obj;
            _objClassId = obj.ClassID;
            _name = obj.Name;
        }

        public ushort ObjClassId
        {
            get { return _objClassId; }
        }

        public uint ObjId
        {
            get { return _objId; }
        }

        public IQNetAddress IQAddress
        {
            get
            {
                // Builds a new address with node 0 on every read, so it carries only the object
                // number.
                IQNetAddress adr = new IQNetAddress(0, _objId);
                return adr;
            }
        }

        public string ObjAddress
        {
            get
            {
                FourByte ipAddress = new FourByte();
                ipAddress.uval = _objId;
                // Joins bytes b2, b1 and b0 with dots and leaves the fourth byte out; for example,
                // b2=1, b1=2, b0=3 gives "1.2.3".
                return ipAddress.b2 + "." + ipAddress.b1 + "." + ipAddress.b0;
            }
        }

        public override IQNetAddress GetItem(ulong id)
        {
            IQNetAddress retVal = null;
            _itemDict.TryGetValue(id, out retVal);

            return retVal;
        }

        public override void AddItem(ulong id, IQNetAddress item)
        {
            // A duplicate id is ignored, so the first address stays.
            if (!(_itemDict.ContainsKey(id)))
            {
                _itemDict.Add(id, item);
            }
        }
    }
}
