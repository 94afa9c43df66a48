using System.Collections.Generic;
using System.Xml;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components {
	#region MasterChannelPanelItem

	/// <summary>
	/// Xml object that represents a control panel.
	/// There is one of these for each type of control panel.
	/// </summary>
	public class MasterChannelPanelItem : MasterControlPanelItem {
		public MasterChannelPanelItem(string className, string dll, string name, List<PanelNode> nodes)
			:
			base(className, dll, name, nodes) {
		}
		public MasterChannelPanelItem(XmlReader r) {
			// Get default properties
			_Name = r.GetAttribute("Name");
			// A missing attribute yields null here rather than an error.
			_Dll = r.GetAttribute("DLL");
			_MasterPanelClass = r.GetAttribute("ClassName");

			// Parse Nodes
			ParseChannelNodesXml(r);
		}
		public override object[] GetConstructorArgs() {
			List<PanelNodeChannel> channelNodes = new List<PanelNodeChannel>();
			// Throws InvalidCastException if any node is not a PanelNodeChannel.
			foreach (PanelNode n in _Nodes)
				channelNodes.Add((PanelNodeChannel)n);
			return new object[] { channelNodes };
		}
		/// <summary>
		/// Write the ControlPanel xml that matches _Nodes.NodeAddress in exportNodes to w.
		/// </summary>
		public override void ToXml(XmlWriter w, List<Node> exportNodes, FormId panelId) {
			List<PanelNode> filteredNodes = GetNodesToSave(exportNodes);
			// No element at all is written when no panel node matches an export node.
			if (filteredNodes == null || filteredNodes.Count == 0)
				return;

			w.WriteStartElement("MasterChannelPanel");
			w.WriteAttributeString("Name", _Name);
			w.WriteAttributeString("DLL", _Dll);
			w.WriteAttributeString("ClassName", _MasterPanelClass);

			w.WriteStartElement("Nodes");
			// The cast assumes every saved node is a PanelNodeChannel.
			foreach (PanelNodeChannel n in filteredNodes)
				n.ToXml(w);
			w.WriteEndElement();

			w.WriteEndElement();
		}
		/// <summary>
		/// Parse this object's Xml.
		/// </summary>
		private void ParseChannelNodesXml(XmlReader r) {
			_Nodes = new List<PanelNode>();
			// Reads until the closing Nodes tag, so the reader is left just past this panel's node
			// list; at end of input the loop simply stops.
			while(r.Read()) 
				// parse begin element
				if (r.NodeType == XmlNodeType.Element) {
					switch (r.Name) {
						case "Node":
							// Each Node element becomes a channel node; elements with any other
							// name are skipped.
							PanelNodeChannel c = new PanelNodeChannel(r);
							_Nodes.Add(c);
							break;
					}
				}
				else if (r.NodeType == XmlNodeType.EndElement && r.Name == "Nodes")
					return;
		}
		public void AddNode(ushort nodeAddress, List<Channel> channelList) {
			Node n = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddress);
			if (n != null) {
				// A node is added only if it exists and this panel does not already hold its
				// address; otherwise channelList is dropped.
				PanelNodeChannel c = FindPanelNode(nodeAddress) as PanelNodeChannel;
				if (c == null)
					_Nodes.Add(new PanelNodeChannel(n.Name, n.ClassName, n.NodeManager.ClassID, nodeAddress, channelList));
			}
		}
	}

	#endregion
}
