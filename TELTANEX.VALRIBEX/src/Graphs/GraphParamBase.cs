using System.Reflection;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// One set of parameter bindings of a graph curve: a state variable item per parameter of
    /// the curve (a PEQ band's frequency, gain, Q, ...). A slot that is bound to no parameter
    /// holds an item with the parameter ID uBogus (0xffff), which the curves skip.
    /// </summary>
    public abstract class GraphParamBase
    {
        /// <summary>The object of an unbound slot (none).</summary>
        protected static readonly TELTANEX.VALRIBEX.Storage.Object oBogus = null;

        /// <summary>The parameter ID of an unbound slot.</summary>
        protected const ushort uBogus = 0xffff;

        /// <summary>
        /// Fills the slots from the state variables listed as buddies of baseBuddies in obj:
        /// each goes to the slot its buddy type stands for (PlaceBuddy).
        /// </summary>
        public virtual void AttachBuddies(ISVBuddiesBase baseBuddies, TELTANEX.VALRIBEX.Storage.Object obj)
        {
            ISVBuddies buddies = baseBuddies as ISVBuddies;
            if (buddies == null || buddies.MySVBuddies == null)
            {
                return;
            }
            foreach (int id in buddies.MySVBuddies)
            {
                StateVariableItem svi = CreateSVIFromSVID(obj, (ushort)id);
                ISVBuddiesBase buddy = svi.SV as ISVBuddiesBase;
                if (buddy != null)
                {
                    PlaceBuddy(buddy.MyBuddyType, svi);
                }
            }
        }

        /// <summary>
        /// Puts an item in the slot of a buddy type, with the slot's nub index; items of other
        /// types are left out.
        /// </summary>
        protected virtual void PlaceBuddy(BuddyType type, StateVariableItem svi)
        {
        }

        /// <summary>
        /// The key of the set's primary parameter (object address and parameter ID), 0 when it
        /// is unbound.
        /// </summary>
        public virtual ulong PrimarySVKey
        {
            get { return 0; }
        }

        /// <summary>
        /// True when the item is bound to a parameter of a device: it has a parameter ID and a
        /// node address.
        /// </summary>
        protected bool GoodSVI(StateVariableItem svi)
        {
            return svi != null && svi.svID != uBogus && svi.iAddr != null && svi.iAddr.node != 0;
        }

        /// <summary>
        /// An item bound to the parameter svid of obj.
        /// </summary>
        protected StateVariableItem CreateSVIFromSVID(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
        {
            StateVariableItem svi = new StateVariableItem(obj, svid, 0);
            if (obj != null)
            {
                svi.iAddr = new IQNetAddress(obj.IQAddress);
            }
            return svi;
        }

        /// <summary>
        /// Looks the item's object up again at its (changed) address and binds the item to its
        /// parameter there; the object is null when no device has that address.
        /// </summary>
        protected void ResolveAddressChange(StateVariableItem svi)
        {
            svi.Detach();
            TELTANEX.VALRIBEX.Storage.Object obj = ControlLinkManager.Instance.Object(svi.iAddr);
            if (obj != null)
            {
                svi.Attach(obj.StateVariables[svi.svID]);
                svi.OBJ = obj;
            }
        }

        /// <summary>
        /// Moves every bound slot of parameters to the object obj at addr, keeping each slot's
        /// parameter ID and nub.
        /// </summary>
        protected void AssignObj(GraphParamBase parameters, IQNetAddress addr, TELTANEX.VALRIBEX.Storage.Object obj)
        {
            foreach (StateVariableItem svi in parameters.Items)
            {
                if (svi == null || svi.svID == uBogus)
                {
                    continue;
                }
                svi.iAddr = new IQNetAddress(addr);
                svi.Attach(obj.StateVariables[svi.svID]);
                svi.OBJ = obj;
            }
        }

        /// <summary>
        /// The items of every slot of the set, read from its StateVariableItem fields.
        /// </summary>
        public StateVariableItem[] Items
        {
            get
            {
                System.Collections.Generic.List<StateVariableItem> items = new System.Collections.Generic.List<StateVariableItem>();
                foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.FieldType == typeof(StateVariableItem))
                    {
                        items.Add((StateVariableItem)field.GetValue(this));
                    }
                }
                return items.ToArray();
            }
        }

        /// <summary>
        /// A copy of an item, or an unbound item with the given nub when there is none.
        /// </summary>
        protected static StateVariableItem CopyItem(StateVariableItem svi, ushort nub)
        {
            return svi != null ? new StateVariableItem(svi) : new StateVariableItem(oBogus, uBogus, nub);
        }
    }
}
