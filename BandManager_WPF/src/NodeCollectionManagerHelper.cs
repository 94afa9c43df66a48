using System;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Utils;

namespace BandManager_WPF
{
    public static class NodeCollectionManagerHelper
    {
        private const string MASTER_EQ_PATH = "\\Band Manager Master Group\\";
        private const string UNGROUPED_PATH = "\\Band Manager Ungrouped\\";

        /// <summary>
        /// Always returns true, even when no node has this address or the path is unchanged; the
        /// node is only touched when it exists and its GroupPath differs from groupPath.
        /// </summary>
        public static bool ChangeNodeGroupPath(this NodeCollectionManager ncm, ushort address, string groupPath)
        {
            Node node = ncm.GetNodeByAddress(address);
            if (node != null && node.GroupPath != groupPath)
            {
                // need to determine if the original GroupPath was anything different so it can be repopulated - like "Master Equalization" 
                NodeCollection master = NodeCollectionManager.Instance.FindNodeCollectionByPath(MASTER_EQ_PATH);
                NodeCollection ungrouped = NodeCollectionManager.Instance.FindNodeCollectionByPath(UNGROUPED_PATH);
                NodeCollection restoreGroup = null;
                // More than two pieces after the split means a workgroup plus a group, so the
                // second piece is looked up as a top-level path between backslashes;
                // otherwise the first piece is the group path.
                string[] groups = node.GroupPath.Split(TeltaNexStrings.WORKGROUP_SEPARATOR.ToCharArray());
                if (groups.Length > 2)
                {
                    //Theres a workgroup and a node collection (group)
                    restoreGroup = NodeCollectionManager.Instance.FindNodeCollectionByPath("\\" + groups[1] + TeltaNexStrings.WORKGROUP_SEPARATOR);
                }
                else
                {
                    //Theres only a group
                    restoreGroup = NodeCollectionManager.Instance.FindNodeCollectionByPath(groups[0]);
                }
                // An empty GroupPath takes the same branch as the master group. A path containing
                // neither constant causes no move.
                if (node.GroupPath.Contains(MASTER_EQ_PATH) || node.GroupPath == string.Empty)
                {
                    //Remove From Master Group
                    NodeCollectionManager.Instance.MoveToNodeCollection(node, restoreGroup, ungrouped, true);
                }
                else if (node.GroupPath.Contains(UNGROUPED_PATH))
                {
                    //Remove From Ungrouped
                    NodeCollectionManager.Instance.MoveToNodeCollection(node, restoreGroup, master, true);
                }

                // The notification and the network rename happen only for a node that is online,
                // still known to discovery and has a NodeManager. The device name is rewritten
                // only when it differs from the node's GroupPath, which avoids a needless rename
                // on the network.
                if (node.Online)
                {
                    OnlineNode onode = ncm.DiscoveryManager.GetOnlineNode(address);
                    if (onode != null)
                    {
                        if (node.NodeManager != null)
                        {
                            node.NodeManager.FireNetNotification(ncm, ((ulong)eNetNotification.GroupChanged));
                            if (((DetectedNode)onode).Name != node.GroupPath)
                            {
                                ncm.DiscoveryManager.ChangeName(node.Address, node.GroupPath);
                            }
                        }
                    }
                }

            }
            return true;
        }
    }
}
