using System.Collections.Generic;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Base of the controls whose parameters form a structure of their own (the graphs, whose
    /// channels and curves each bind several parameters), as opposed to a plain list of
    /// parameters.
    /// </summary>
    public class TeltaNexComplexSVControl : TeltaNexSVControl
    {
        /// <summary>
        /// Binds the control to dropped parameters that belong to processing blocks: the first
        /// item whose state variable has valid buddies is handed, with its buddy information, to
        /// AttachSVBuddies(StateVariable, ISVBuddiesBase), which builds what the block needs.
        /// When no item has buddies the items are attached as they are.
        /// </summary>
        public void AttachSVBuddies(List<StateVariableItem> svItems)
        {
            foreach (StateVariableItem svi in svItems)
            {
                StateVariable sv = svi == null ? null : svi.SV;
                if (sv != null && sv.HasValidBuddies())
                {
                    AttachSVBuddies(sv, (ISVBuddiesBase)sv);
                    return;
                }
            }
            Attach(svItems);
        }

        /// <summary>
        /// Binds the control to a state variable's processing block. Graphs override it to add
        /// the channel or curve the block stands for; by default the control is bound to the
        /// variable followed by its buddies that its object holds.
        /// </summary>
        /// <param name="sv">The state variable that was dropped</param>
        /// <param name="svBuddies">Its buddy information: block and role</param>
        protected virtual void AttachSVBuddies(StateVariable sv, ISVBuddiesBase svBuddies)
        {
            List<StateVariableItem> items = new List<StateVariableItem>();
            items.Add(new StateVariableItem(sv));
            TELTANEX.VALRIBEX.Storage.Object obj = sv.Parent as TELTANEX.VALRIBEX.Storage.Object;
            ISVBuddies buddies = svBuddies as ISVBuddies;
            if (obj != null && buddies != null && buddies.MySVBuddies != null)
            {
                foreach (int id in buddies.MySVBuddies)
                {
                    StateVariable buddy = obj.StateVariables[(ushort)id];
                    if (buddy != null && buddy != sv)
                    {
                        items.Add(new StateVariableItem(buddy));
                    }
                }
            }
            Attach(items);
        }
    }
}
