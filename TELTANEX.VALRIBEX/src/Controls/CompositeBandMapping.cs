/*
 * Keeps, for each group Guid, a table from composite band index to the graph parameter sets that
 * band stands for, all held in static state shared by the whole process. Initialize selects the
 * current group and creates its table on first use. Add, Remove, GetParameters, Clear and Count
 * then act only on that table, so Initialize must run first or they fail on a null table. ToXml
 * and FromXml write and read every group, using the XmlExtensions helpers to store each PEQ_Params
 * as six state variable items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELTANEX.VALRIBEX.Graphs; // for PEQ_Params
using System.Xml;
using System.Xml.Linq;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// maintains the mapping of compositebandcontrol index and list of PEQ_Params
    /// that the composite band is representing.
    /// 
    /// </summary>
    public class CompositeBandMapping
    {
        /// <summary>
        /// The current table is the same dictionary object as one of these values, so edits made
        /// through it show up here and in ToXml.
        /// </summary>
        static Dictionary<Guid, Dictionary<int, GraphParamBase[]>> _groupMapping = new Dictionary<Guid, Dictionary<int, GraphParamBase[]>>();

        /// <summary>
        /// Null until Initialize is called; afterwards it refers to the selected group's table.
        /// </summary>
        static Dictionary<int, GraphParamBase[]> _curveMapping = null;

        public static void Initialize(Guid currentGroupId)
        {
            // update the existing mapping
            if (_groupMapping.ContainsKey(currentGroupId))
            {
                _curveMapping = _groupMapping[currentGroupId];
            }
            else
            {
                // add new one 
                _curveMapping = new Dictionary<int, GraphParamBase[]>();
                _groupMapping.Add(currentGroupId, _curveMapping);
            }
        }

        /// <summary>
        /// Adds the specified curveParams to the mapping with the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="curveParams">The curve params.</param>
        public static void Add(int index, GraphParamBase[] curveParams)
        {
            // A duplicate index is ignored, so the first parameter set stored for an index is kept
            // until Remove is called.
            if(!_curveMapping.ContainsKey(index))
                _curveMapping.Add(index, curveParams);
        }

        /// <summary>
        /// Removes the specified index from the mapping.
        /// </summary>
        /// <param name="index">The index.</param>
        public static void Remove(int index)
        {
            if (_curveMapping.ContainsKey(index))
                _curveMapping.Remove(index);
         
        }

        /// <summary>
        /// Gets the GraphParamBase[] that of the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>null if the index is not mapped</returns>
        public static GraphParamBase[] GetParameters(int index)
        {
            if (_curveMapping.ContainsKey(index))
                return _curveMapping[index];
            else
                return null;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public static void Clear()
        {
            // Only the current group's entries are removed; the emptied table stays registered
            // under its Guid, so ToXml still writes it as an empty GroupMapping.
            _curveMapping.Clear();
        }

        public static void ClearAll()
        {
            // Every group is dropped, but _curveMapping still refers to the table it held, which
            // is no longer in _groupMapping; calling Initialize again registers a fresh table.
            _groupMapping.Clear();
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public static int Count
        {
            get
            {
                return _curveMapping.Count;
            }
        }

        public static void ToXml(XmlTextWriter writer)
        {
            // Layout: CompositeBandMapping holds one GroupMapping per group with a Guid attribute,
            // each holding one CurveMapping per band with a CurveIndex attribute, each holding
            // EqParameters elements.
            writer.WriteStartElement("CompositeBandMapping");

            foreach (KeyValuePair<Guid, Dictionary<int, GraphParamBase[]>> groupEntry in _groupMapping)
            {
                writer.WriteStartElement("GroupMapping");

                writer.WriteAttributeString("Guid", groupEntry.Key.ToString());

                Dictionary<int, GraphParamBase[]>  groupParams = groupEntry.Value;
                foreach (KeyValuePair<int, GraphParamBase[]> entry in groupParams)
                {
                    writer.WriteStartElement("CurveMapping");
                    writer.WriteAttributeString("CurveIndex", entry.Key.ToString());

                    // Only PEQ_Params entries are written; any other GraphParamBase in the array
                    // is left out of the XML and so is not restored by FromXml.
                    foreach (PEQ_Params p in from gp in entry.Value where gp is PEQ_Params select gp)
                    {
                        p.ToXml(writer);
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Expects the CompositeBandMapping element itself, and adds its groups to the existing
        /// ones without clearing them or selecting a current group. A Guid already present, or a
        /// repeated CurveIndex within one group, makes Dictionary.Add throw ArgumentException, and
        /// a missing attribute throws NullReferenceException.
        /// </summary>
        public static void FromXml(XElement root)
        {
            foreach (XElement groupMappingElement in root.Elements("GroupMapping"))
            {
                Guid groupId = new Guid(groupMappingElement.Attribute("Guid").Value);

                Dictionary<int, GraphParamBase[]> groupEntries = new Dictionary<int, GraphParamBase[]>();

                foreach (XElement entry in groupMappingElement.Elements("CurveMapping"))
                {
                    List<GraphParamBase> curveEntries = new List<GraphParamBase>();

                    // Convert.ToInt32 throws FormatException for text that is not an integer.
                    int curveIndex = Convert.ToInt32(entry.Attribute("CurveIndex").Value);

                    foreach (XElement eqParamElement in entry.Elements("EqParameters"))
                    {
                        PEQ_Params p = new PEQ_Params();
                        p.FromXml(eqParamElement);

                        curveEntries.Add(p);
                    }

                    // The restored curve entries are PEQ_Params only, in document order.
                    groupEntries.Add(curveIndex, curveEntries.ToArray());
                }

                _groupMapping.Add(groupId, groupEntries);
            }
        }
    }

    public static class XmlExtensions
    {
        /// <summary>
        /// Writes one EqParameters element whose six children each wrap the XML of one state
        /// variable item; FromXml below reads the same child names, so a rename here must be
        /// matched there.
        /// </summary>
        public static void ToXml(this PEQ_Params p, XmlTextWriter writer)
        {
            writer.WriteStartElement("EqParameters");

            writer.WriteStartElement("Active");
            p._ActiveSVI.ToXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("FilterType");
            p._FilterTypeSVI.ToXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("Frequency");
            p._FrequencySVI.ToXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("Gain");
            p._GainSVI.ToXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("Q");
            p._QSVI.ToXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("Slope");
            p._SlopeSVI.ToXml(writer);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        public static void FromXml(this PEQ_Params p, XElement root)
        {
            // Each child is expected to contain a StateVariableItem element; a missing child such
            // as Active returns null from Element, and the chained Element call then throws
            // NullReferenceException.
            p._ActiveSVI = StateVariableItem.FromXml(root.Element("Active").Element("StateVariableItem"));
            p._FilterTypeSVI = StateVariableItem.FromXml(root.Element("FilterType").Element("StateVariableItem"));
            p._FrequencySVI = StateVariableItem.FromXml(root.Element("Frequency").Element("StateVariableItem"));
            p._GainSVI = StateVariableItem.FromXml(root.Element("Gain").Element("StateVariableItem"));
            p._QSVI = StateVariableItem.FromXml(root.Element("Q").Element("StateVariableItem"));
            p._SlopeSVI = StateVariableItem.FromXml(root.Element("Slope").Element("StateVariableItem"));
        }
    }
}
