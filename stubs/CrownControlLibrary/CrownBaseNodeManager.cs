// Stand-in for CrownControlLibrary's node manager base: virtual device 0 of a device model, which
// holds its objects and runs its preset recalls.
using TELTANEX.VALRIBEX.Storage;

namespace CrownControlLibrary
{
    public class CrownBaseNodeManager : NodeManager
    {
        public CrownBaseNodeManager(ushort classID, Node node)
            : base(classID, node)
        {
        }

        /// <summary>
        /// Takes over another node manager's objects, state variables and tables.
        /// </summary>
        public CrownBaseNodeManager(NodeManager nm)
            : base(nm.ClassID, nm.Node)
        {
            Name = nm.Name;
            foreach (Object obj in nm.Objects)
            {
                Objects.Add(obj);
            }
            foreach (StateVariable sv in nm.StateVariables)
            {
                StateVariables.Add(sv);
            }
        }
    }
}
