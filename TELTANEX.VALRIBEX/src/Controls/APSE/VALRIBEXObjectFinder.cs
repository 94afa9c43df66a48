/*
 * Walks the device data held by NodeCollectionManager to feed APSE visitors with every object
 * under a node's virtual devices, with the state variables of one object, or with a single state
 * variable. Each lookup first resolves the node from its device address and does nothing, or
 * returns null, when the node, object or parameter is not found. Visitors are called synchronously
 * during the walk, and each collection is enumerated in its own address or ID order.
 */
using System.Collections;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Controls.APSE
{
    /// <summary>
    /// class for find the leaf of APES
    /// </summary>
    public class VALRIBEXObjectFinder
    {
        /// <summary>
        /// find the objects of node
        /// </summary>
        /// <param name="deviceAddress">ushortdeviceAddress</param>
        /// <param name="visitor">ObjectVisitor</param>
        public static void FindNodeObjects(ushort deviceAddress, APSEObjectVisitor visitor)
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress((ushort)deviceAddress);
            if (node != null)
            {
                foreach (VirtualDevice vd in node.VirtualDevices)
                {
                    if (vd.Objects.Count > 0)
                    {
                        int treeNodeIndex = 1;
                        // The stack holds child collections still to be walked, so deep nesting is
                        // handled in a loop instead of by recursion.
                        Stack<IEnumerable> objectStack = new Stack<IEnumerable>();
                        objectStack.Push(vd.Objects.AddressOrderedCollection);
                        while (objectStack.Count > 0)
                        {
                            IEnumerable objectsEnumerable = objectStack.Pop();
                            treeNodeIndex--;
                            // All objects of the popped collection are visited before any of their
                            // children, and the last child collection pushed is walked next.
                            // Example: root objects A and B, each with children and no
                            // grandchildren, are visited A, B, then B's children, then A's
                            // children.
                            foreach (Object obj in objectsEnumerable)
                            {
                                visitor.Visit(obj);

                                if (obj.Objects.Count > 0)
                                {
                                    objectStack.Push(obj.Objects.AddressOrderedCollection);
                                    treeNodeIndex++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// find the state variable in object
        /// </summary>
        /// <param name="objectAddress">IQNetAddress</param>
        /// <param name="visitor">APSEStateVariableVisitor</param>
        public static void FindObjectStateVariables(IQNetAddress objectAddress, APSEStateVariableVisitor visitor)
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress((ushort)objectAddress.node);
            if (node != null)
            {
                // Only the node part of the address selects the node; the full address then
                // locates the object inside it.
                Object obj = node.FindObjectByAddress(objectAddress);
                if (obj != null)
                {
                    // An object with no state variables yields no Visit calls.
                    foreach (StateVariable sv in obj.StateVariables.IDOrderedCollection)
                    {
                        visitor.Visit(sv);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the node, the object or the parameter ID is missing; Contains is
        /// checked first so the indexer is only used for an ID that is present.
        /// </summary>
        public static StateVariable GetSVFromObject(ushort device, ushort vd, uint obj, ushort parameterId)
        {
            StateVariable sv = null;
            Node node = NodeCollectionManager.Instance.GetNodeByAddress((ushort)device);
            if (node != null)
            {
                // The virtual device number is passed to the address as a byte.
                IQNetAddress objectAddress = new IQNetAddress(device, (byte)vd, obj);
                Object apseObject = node.FindObjectByAddress(objectAddress);
                if (apseObject != null && apseObject.StateVariables.Contains(parameterId))
                {
                    sv = apseObject.StateVariables[parameterId];
                }
            }
            return sv;
        }
    }
}
