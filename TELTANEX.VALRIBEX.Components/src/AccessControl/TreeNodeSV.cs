/*
 * A copy of a StateVariable that also holds its address and a changed flag. Setting
 * AccessRightsHelper writes AccessRights and sets HasChanged to true. Only the HasChanged setter
 * can clear the flag again.
 */
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    public class TreeNodeSV : StateVariable
    {
        SVAddress _svAddress;
        bool _hasChanged;

        public TreeNodeSV(StateVariable sv)
            : base(sv)
        {
        }

        public virtual bool HasChanged
        {
            get { return _hasChanged; }
            set { _hasChanged = value; }
        }

        public byte AccessRightsHelper
        {
            get { return this.AccessRights; }
            set
            {
                this.AccessRights = value;
                this._hasChanged = true;
            }
        }

        public virtual SVAddress SvAddress
        {
            get { return this._svAddress; }
            set { this._svAddress = value; }
        }
    }
}
