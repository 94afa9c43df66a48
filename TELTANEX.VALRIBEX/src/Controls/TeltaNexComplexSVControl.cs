using System.Collections.Generic;
using TELTANEX.VALRIBEX.Graphs;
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

        /// <summary>
        /// Binds the control to the parameters of a dropped object (isObject) or node (isNode),
        /// or of a device shown as a whole (both). Graphs override it to build the channels and
        /// curves the parameters' blocks stand for; by default the control is bound to them as
        /// they are.
        /// </summary>
        protected virtual void AttachObjectOrNode(List<StateVariable> svList, bool isObject, bool isNode)
        {
            List<StateVariableItem> items = new List<StateVariableItem>();
            foreach (StateVariable sv in svList)
            {
                items.Add(new StateVariableItem(sv));
            }
            Attach(items);
        }

        /// <summary>
        /// Binds the control to the parameters of an object: a graph builds the channel or
        /// curve its blocks stand for.
        /// </summary>
        public void AttachObject(TELTANEX.VALRIBEX.Storage.Object obj)
        {
            List<StateVariable> svList = new List<StateVariable>();
            foreach (StateVariable sv in obj.StateVariables)
            {
                svList.Add(sv);
            }
            AttachObjectOrNode(svList, true, false);
            AttachChildControls();
        }

        /// <summary>
        /// Binds the control to the parameters of every object of a node: a graph gets a
        /// channel for each block it can show.
        /// </summary>
        public void AttachNode(Node node)
        {
            List<StateVariable> svList = new List<StateVariable>();
            foreach (TELTANEX.VALRIBEX.Storage.Object vd in node.VirtualDevices)
            {
                CollectStateVariables(vd, svList);
            }
            AttachObjectOrNode(svList, false, true);
            AttachChildControls();
        }

        private static void CollectStateVariables(TELTANEX.VALRIBEX.Storage.Object obj, List<StateVariable> svList)
        {
            foreach (StateVariable sv in obj.StateVariables)
            {
                svList.Add(sv);
            }
            foreach (TELTANEX.VALRIBEX.Storage.Object child in obj.Objects)
            {
                CollectStateVariables(child, svList);
            }
        }

        /// <summary>
        /// Hands the control a model of a processing block as a whole; graphs override it to
        /// show the block. By default nothing is done.
        /// </summary>
        protected virtual void AttachComplexDataModel(TeltaNexComplexDataModel model)
        {
        }

        /// <summary>
        /// Shows a processing block's model on the control (see AttachComplexDataModel).
        /// </summary>
        public void AttachDataModel(TeltaNexComplexDataModel model)
        {
            AttachComplexDataModel(model);
            AttachChildControls();
        }

        /// <summary>
        /// Adds the parameters of dropped nodes: the control's items again, at each node.
        /// </summary>
        protected virtual void DropNodeList(List<Node> newNode)
        {
            AddStateVariables(GenNewObjectSVList(newNode, GetSVIList()));
        }

        /// <summary>
        /// Adds what the control shows for its present parameters for each node of a list
        /// (devices dropped on it): see DropNodeList.
        /// </summary>
        public void DropNodes(List<Node> nodes)
        {
            DropNodeList(nodes);
            AttachChildControls();
        }

        /// <summary>
        /// Binds the parameter controls the control holds (a graph's curves) to their
        /// parameters, as a panel does when it is loaded, and assesses the attach mode again.
        /// </summary>
        private void AttachChildControls()
        {
            foreach (System.Windows.Forms.Control c in Controls)
            {
                TeltaNexSVControl child = c as TeltaNexSVControl;
                if (child != null)
                {
                    child.Attach();
                }
            }
            AssessControlAttachMode();
        }

        /// <summary>
        /// The items of a list moved to each node of another list: for every node a copy of
        /// every item with the node's address, same object and parameter.
        /// </summary>
        protected List<StateVariableItem> GenNewObjectSVList(List<Node> nodes, List<StateVariableItem> items)
        {
            List<StateVariableItem> newItems = new List<StateVariableItem>();
            foreach (Node node in nodes)
            {
                foreach (StateVariableItem svi in items)
                {
                    if (svi == null || svi.iAddr == null)
                    {
                        continue;
                    }
                    StateVariableItem copy = new StateVariableItem(svi);
                    copy.Detach();
                    copy.iAddr.node = node.Address;
                    newItems.Add(copy);
                }
            }
            return newItems;
        }

        /// <summary>
        /// Binds the control to its present items and the given ones.
        /// </summary>
        protected void AddStateVariables(List<StateVariableItem> newItems)
        {
            List<StateVariableItem> items = new List<StateVariableItem>(GetSVIList());
            items.AddRange(newItems);
            Attach(items);
        }
    }
}
