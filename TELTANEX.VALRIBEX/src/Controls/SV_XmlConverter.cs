using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Parameters (state variables) as clipboard XML: one StateVariable element a parameter,
    /// naming it by device address, virtual device, object and parameter id, the same address
    /// parts the designer's own clipboard data carries (NodeID, VdIndex, ObjID, svID).
    /// </summary>
    public static class SV_XmlConverter
    {
        public static string ConvertToXml(List<StateVariable> svs)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter w = XmlWriter.Create(sb, settings))
            {
                w.WriteStartElement("StateVariables");
                foreach (StateVariable sv in svs)
                {
                    StateVariableItem item = new StateVariableItem(sv);
                    if (item.iAddr == null)
                    {
                        continue;
                    }
                    w.WriteStartElement("StateVariable");
                    w.WriteAttributeString("NodeID", item.iAddr.node.ToString());
                    w.WriteAttributeString("VdIndex", item.iAddr.vd.ToString());
                    w.WriteAttributeString("ObjID", item.iAddr.obj.ToString());
                    w.WriteAttributeString("svID", sv.ID.ToString());
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// The parameters the XML names that exist in the venue; the others are left out, as is
        /// everything when the text is not such XML.
        /// </summary>
        public static List<StateVariable> DecodeXml(string xml)
        {
            List<StateVariable> svs = new List<StateVariable>();
            if (string.IsNullOrEmpty(xml))
            {
                return svs;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException)
            {
                return svs;
            }
            foreach (XmlElement e in doc.GetElementsByTagName("StateVariable"))
            {
                ushort node, svid;
                byte vd;
                uint obj;
                if (ushort.TryParse(e.GetAttribute("NodeID"), out node) && byte.TryParse(e.GetAttribute("VdIndex"), out vd)
                    && uint.TryParse(e.GetAttribute("ObjID"), out obj) && ushort.TryParse(e.GetAttribute("svID"), out svid))
                {
                    StateVariableItem item = new StateVariableItem(new IQNetAddress(node, vd, obj), svid, 0);
                    item.Attach();
                    if (item.SV != null)
                    {
                        svs.Add(item.SV);
                    }
                }
            }
            return svs;
        }

        /// <summary>
        /// The text another program put on the clipboard as a stream.
        /// </summary>
        public static string GetStringFromStream(MemoryStream stream)
        {
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }
}
