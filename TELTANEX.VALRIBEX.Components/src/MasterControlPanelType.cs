/*
 * Describes one kind of master control panel and the assembly, class and DLL that supply it. It
 * also holds the node class IDs the panel supports and the command that creates it. ToXml and
 * FromXml convert between this object and a MasterControlPanelType element. That element holds the
 * names and PanelGenus as attributes and a SupportedNodes child with one NodeID per ID. An
 * instance made by the parameterless constructor needs FromXml, or its properties set, before
 * ToXml will work.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml;
using System.Linq;

using static TELTANEX.VALRIBEX.Controls.SupportedNodes;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Components
{
    public class MasterControlPanelType : ISupportLinqXml
    {
        private string _Name;
        private string _AssemblyClassName;
        private string _DLL;
        private List<UInt16> _SupportedNodes;
        private ICommand _CreateCommand;

        public MasterControlPanelType()
        {
        }

        /// <summary>
        /// The IDs are copied into a new list, so later changes to classIDs do not affect this
        /// instance. A null classIDs throws on the foreach.
        /// </summary>
        public MasterControlPanelType(string name, string assClsName, string dll, List<UInt16> classIDs)
        {
            _Name = name;
            _AssemblyClassName = assClsName;
            _DLL = dll;
            _SupportedNodes = new List<UInt16>();
            
            foreach (UInt16 cid in classIDs)
            {
                _SupportedNodes.Add(cid);
            }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string AssemblyClassName
        {
            get { return _AssemblyClassName; }
            set { _AssemblyClassName = value; }
        }

        public string DllName
        {
            get { return _DLL; }
            set { _DLL = value; }
        }

        public List<UInt16> SupportedNodes
        {
            get { return _SupportedNodes; }
            set { _SupportedNodes = value; }
        }

        public ICommand CreateCommand 
        {
            get { return _CreateCommand; }
            set { _CreateCommand = value; }
        }

        /// <summary>
        /// 主控面板类型
        /// </summary>
        public PanelGenus PanelGenus
        {
            get;
            set;
        }

        /// <summary>
        /// Writes the same element that ToXml() builds to the given writer.
        /// </summary>
        public void ToXml(XmlTextWriter w)
        {
            XElement xn = ToXml();
            xn.WriteTo(w);
        }

        public XElement ToXml()
        {
            // XAttribute rejects null values, so Name, AssemblyClassName and DllName must be set.
            // SupportedNodes must also be non-null, or the loop below throws.
            XElement xId = new XElement("MasterControlPanelType", new XAttribute("Name", _Name),
                                                                  new XAttribute("AssemblyClassName", _AssemblyClassName),
                                                                  new XAttribute("DLL", _DLL),
                                                                  new XAttribute("PanelGenus", PanelGenus.ToString()));
            XElement supports = new XElement("SupportedNodes");
            foreach (UInt16 id in _SupportedNodes)
            {
                supports.Add(new XElement("NodeID", id));
            }

            xId.Add(supports);
            return xId;
        }

        public void FromXml(XElement element)
        {
            _Name = element.Attribute("Name").Value;
            _AssemblyClassName = element.Attribute("AssemblyClassName").Value;
            _DLL = element.Attribute("DLL").Value;
            // Enum.Parse is case-sensitive here and throws if the text is not a PanelGenus member
            // name or number.
            PanelGenus = (PanelGenus)Enum.Parse(typeof(PanelGenus), element.Attribute("PanelGenus").Value);
            // This replaces the whole list. A missing SupportedNodes element throws, and a NodeID
            // value outside 0 to 65535 throws on conversion.
            _SupportedNodes = (from nodeId in element.Element("SupportedNodes").Elements("NodeID") select Convert.ToUInt16(nodeId.Value)).ToList();
        }
    }
}
