using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// A record of the plug-in cache: the parameters (nub index and description) a plug-in's
    /// WidgetFriendly enumeration offers for a buddy processing group, and the node classes of
    /// that plug-in.
    /// </summary>
    public class CollaborationInfoEx
    {
        private List<uint> _nubIdx = new List<uint>();
        private List<string> _parameter = new List<string>();
        private BuddyProcessingGroups _type;
        private List<UInt16> _nodeClassIDList = new List<UInt16>();

        /// <summary>
        /// The nub index of each parameter, parallel to Parameter.
        /// </summary>
        public List<uint> NubIdx
        {
            get { return _nubIdx; }
        }

        /// <summary>
        /// The description of each parameter.
        /// </summary>
        public List<string> Parameter
        {
            get { return _parameter; }
        }

        public BuddyProcessingGroups Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public List<UInt16> NodeClassIDList
        {
            get { return _nodeClassIDList; }
            set { _nodeClassIDList = value; }
        }

        public void ToXml(XmlTextWriter w)
        {
            XElement e = new XElement("CollaborationInfoEx", new XAttribute("Type", _type.ToString()));
            for (int i = 0; i < _nubIdx.Count; i++)
            {
                e.Add(new XElement("Parameter", new XAttribute("NubIdx", _nubIdx[i]), _parameter[i]));
            }
            e.Add(new XElement("NodeClassIDs", _nodeClassIDList.Select(id => new XElement("ID", id))));
            e.WriteTo(w);
        }

        public void FromXml(XElement element)
        {
            _type = (BuddyProcessingGroups)Enum.Parse(typeof(BuddyProcessingGroups), element.Attribute("Type").Value);
            foreach (XElement p in element.Elements("Parameter"))
            {
                _nubIdx.Add((uint)p.Attribute("NubIdx"));
                _parameter.Add(p.Value);
            }
            _nodeClassIDList = element.Element("NodeClassIDs").Elements().Select(x => (UInt16)(int)x).ToList();
        }
    }
}
