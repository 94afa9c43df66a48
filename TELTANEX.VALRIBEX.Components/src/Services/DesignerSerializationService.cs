/*
 * Turns a set of designer objects into an XML string and back, using the shared IDesignerHost for
 * services and for creating components. Serialize writes one root element that holds three kinds
 * of content. First comes the group structure of every group owner found among the objects and
 * their nested children. Then come the serializable controls, except those whose container parent
 * is also in the set. Last come hashtables of named points. Deserialize reads that string, creates
 * each control through the host, loads it from its element, collects points into a table, and then
 * rebuilds groups, inserts the controls into them and gives the groups new guids. Both methods log
 * any exception inside their try block and return null, and Dispose clears the host, so it must be
 * called last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components.Services {
    /// <summary>
    /// Serializes designer controls, their group structure and
    /// point tables to XML, and recreates them from that XML
    /// through the IDesignerHost.
    /// </summary>
    public class DesignerSerializationService : IDesignerSerializationService, IDisposable {
        /// <summary>
        /// Host is the IDesignerHost
        /// </summary>
        private IDesignerHost host;

        /// <summary>
        /// The constructor takes in a reference
        /// to the IDesignerHost from the calling class, as
        /// the service calling this method will not have
        /// a handle on it directly (you can't extract
        /// it from the IServiceProvider in some cases.
        /// </summary>
        /// <param name="host"></param>
        public DesignerSerializationService(IDesignerHost host) {
            // Serialize, Deserialize and GetService all use this reference, so it must be set
            // before any of them runs.
            this.host = host;
        }

        public void Dispose() {
            // After this, any call that reaches host dereferences null.
            host = null;
        }

        /// <summary>
        /// Serialize is intended to serialize *a named collection* of
        /// objects.  All this
        /// does is instantiate some strings and write the serialized
        /// controls out to a string.
        /// </summary>
        /// <param name="objects"></param>
        /// <returns>Object (string) contains all these things serialized.</returns>
        object IDesignerSerializationService.Serialize(ICollection objects) {
            // These two lines run before the try block, so a failure here is not caught by the
            // logging handler below.
            ISelectionService selectionService = (ISelectionService) host.GetService(typeof (ISelectionService));
            // If the primary selection is not a TeltaNexControl this is null, and no control gets
            // the primary-selection marker.
            TeltaNexControl primarySelectedControl = selectionService.PrimarySelection as TeltaNexControl;
            StringBuilder sb = new StringBuilder();
            TextWriter textWriter = new StringWriter(sb);
            XmlTextWriter xtw = new XmlTextWriter(textWriter);
            try {
                xtw.Formatting = Formatting.Indented;
                xtw.WriteStartElement("Controls");
                // The search includes the children of every control, so a group whose members sit
                // inside a container is still found, and its structure is written before any
                // Control element.
                IEnumerable<IGroupable> groupOwners = GroupOwner.GetGroupOwnersForSet(GetAllIGroupablesInControlSet(objects));
                foreach (IGroupable group in groupOwners) {
                    GroupOwner go = group as GroupOwner;
                    if (go != null) {
                        go.WriteGroupStructureToXml(xtw);
                    }
                }
                foreach (object co in objects) {
                    if (co is IXMLSerializableControl) {
                        IXMLSerializableControl ixmlc = (IXMLSerializableControl)co;

                        Control ctrl = (Control)ixmlc;

                        Control parent = ctrl.Parent;
                        // If a control's container parent is in the same set, the control gets no
                        // top-level element; for example, copying a panel together with a label
                        // inside it writes a Control element only for the panel.
                        if (parent is IHProContainer) {
                            bool found = false;
                            // This is a linear scan of the whole set for each child control, with
                            // a match by reference.
                            foreach (object thingInList in objects) {
                                if (thingInList is Control) {
                                    Control ctrlInList = (Control) thingInList;
                                    if (ctrlInList == parent) {
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (found) {
                                continue;
                            }
                        }

                        // This empty marker is written just before the selected control's element;
                        // Deserialize has no branch for this name and passes over it.
                        if ((Control)ixmlc == primarySelectedControl) {
                            xtw.WriteStartElement("IsPrimarySelection");
                            xtw.WriteEndElement();
                        }

                        xtw.WriteStartElement("Control");
                        ixmlc.ToXml(xtw);
                        xtw.WriteEndElement();
                    } else if (co is Hashtable) {
                        // Point children are nested in a single Element, and Deserialize adds its
                        // one point table to the result when it reaches this element's end tag.
                        xtw.WriteStartElement("Hashtable");
                        xtw.WriteStartElement("Element");

                        // Each key is cast to string, so a table with a non-string key throws and
                        // the whole call returns null.
                        foreach (string key in ((Hashtable)co).Keys) {
                            // this hashtable should either be empty, or
                            // only contain points, but we'll check
                            // anyway just in case
                            if (((Hashtable)co)[key] is Point) {
                                Point pt = (Point)((Hashtable)co)[key];
                                xtw.WriteStartElement("Point");
                                xtw.WriteAttributeString("X", pt.X.ToString());
                                xtw.WriteAttributeString("Y", pt.Y.ToString());
                                xtw.WriteAttributeString("Name", key);
                                xtw.WriteEndElement();
                            }
                        }

                        xtw.WriteEndElement();
                        xtw.WriteEndElement();
                    }
                }
                // Deserialize stops reading at this end tag.
                xtw.WriteEndElement();
                xtw.Flush();
                
            } catch (Exception e) {
                // Any failure inside the try block gives null rather than a partial document.
                TeltaNexLog.Log(e);
                return null;
            }finally {
                if (xtw != null) {
                    // Closing the XML writer also closes the StringWriter, but the StringBuilder
                    // keeps its text for the return below.
                    xtw.Close();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Recursion goes depth first, so the IGroupables among nested children are listed before
        /// those in the set itself, and duplicates are kept.
        /// </summary>
        private IEnumerable<IGroupable> GetAllIGroupablesInControlSet(ICollection controlsIn) {
            List<IGroupable> groups = new List<IGroupable>();
            foreach (Control control in controlsIn.OfType<Control>()) {
                if (control.Controls.Count > 0) {
                    groups.AddRange(GetAllIGroupablesInControlSet(control.Controls));
                }
            }
            // OfType also picks up any object in the set that implements IGroupable without being
            // a Control.
            groups.AddRange(controlsIn.OfType<IGroupable>());
            return groups;
        }

        /// <summary>
        /// Reads the serialized XML, creates each control through the
        /// IDesignerHost, loads it from the XML, rebuilds the group
        /// structure and gives the groups new guids.
        /// </summary>
        /// <param name="serializationData"></param>
        /// <returns>Collection of deserialized controls</returns>
        ICollection IDesignerSerializationService.Deserialize(object serializationData) {
            // These two lists run in parallel: guids[i] is the ParentGuid attribute read for
            // groupOwners[i], and BuildGroupTree takes both together.
            List<GroupOwner> groupOwners = new List<GroupOwner>();
            List<Guid> guids = new List<Guid>();

            // This starts empty, so the regrouping loop does nothing when the XML has no group
            // maps.
            IEnumerable groups = new List<IGroupable>();
            ArrayList objects = new ArrayList();
            XmlTextReader xtr = null;
            try {
                // If the data is not a string this cast throws, and the call returns null.
                string s = (string) serializationData;

                TextReader reader = new StringReader(s);
                xtr = new XmlTextReader(reader);
                // With DTDs prohibited and no resolver, no external entity or schema is fetched
                // while reading.
                xtr.DtdProcessing = DtdProcessing.Prohibit;
                xtr.XmlResolver = null;
                xtr.WhitespaceHandling = WhitespaceHandling.None;
                
                xtr.MoveToContent();
                // One table collects every Point in the document and is never reset, so two
                // Hashtable elements add the same object twice, and a repeated Name makes Add
                // throw.
                Hashtable lastHashtable = new Hashtable();
                while (xtr.Read()) {
                    if (xtr.NodeType == XmlNodeType.Element) {
                        if (xtr.Name == "ControlGroupMap") {
                            GroupOwner go = GroupOwner.LoadGroupDataFromReader(xtr);
                            groupOwners.Add(go);
                            Guid majorGuid = GroupOwner.ParseAttributeIntoGuid(xtr, "ParentGuid");
                            guids.Add(majorGuid);
                        } else if (xtr.Name == "Control") {
                            string typeName = xtr.GetAttribute("Type");
 
                            string assemblyNameWithToken = xtr.GetAttribute("Assembly");

                            // The assembly name in the XML card may have been assigned a public token due
                            // to strong-naming, so the token is removed before loading
                            
                            string fixedAssemblyName = PublicKeyModifier.NullifyPublicToken(assemblyNameWithToken);
                            
                            // The assembly is loaded by name once the token has been stripped, so
                            // the stored reference must still resolve on this machine.
                            Assembly constructed = Assembly.Load(fixedAssemblyName);
                            


                            Type componentType = constructed.GetType(typeName);
                            // A type that cannot be found, or that is not both a Control and an
                            // IXMLSerializableControl, throws here, so nothing is created for it
                            // and the call returns null.
                            if (componentType == null
                                || !typeof(IXMLSerializableControl).IsAssignableFrom(componentType)
                                || !typeof(Control).IsAssignableFrom(componentType)) {
                                throw new XmlException("Unsupported control type: " + typeName);
                            }

                            // The host creates the instance and adds it to the design container
                            // before its state is read.
                            IComponent c = host.CreateComponent(componentType);

                            if (typeof(IHProSVControl).IsAssignableFrom(c.GetType())) {

                                // ILiveControl
                                IHProSVControl dc = (IHProSVControl)c;
                                // Live behaviour is switched off before the state is loaded, and
                                // Attach is called only after CopyFromXml has read the element.
                                dc.LiveControl = false;

                                if (typeof(IXMLSerializableControl).IsAssignableFrom(c.GetType())) {
                                    ((IXMLSerializableControl)c).CopyFromXml(xtr);
                                }
                                dc.Attach();
                            } else if (typeof(IHProContainer).IsAssignableFrom(c.GetType())) {
                                IHProContainer hpc = (IHProContainer) c;
                                // Containers get the same live-off step but are never attached.
                                hpc.LiveControl = false;
                                if (typeof(IXMLSerializableControl).IsAssignableFrom(c.GetType())) {
                                    ((IXMLSerializableControl)c).CopyFromXml(xtr);
                                }

                            } else if (typeof(IXMLSerializableControl).IsAssignableFrom(c.GetType())) {
                                ((IXMLSerializableControl)c).CopyFromXml(xtr);
                            }
                            // Every created component is returned, whichever branch loaded it.
                            objects.Add(c);
                        } else if (xtr.Name == "Point") {
                            // A missing or non-numeric X or Y makes int.Parse throw, which aborts
                            // the whole call.
                            int x = int.Parse(xtr.GetAttribute("X"));
                            int y = int.Parse(xtr.GetAttribute("Y"));
                            string name = xtr.GetAttribute("Name");
                            lastHashtable.Add(name, new Point(x, y));
                        }

                    } else if (xtr.NodeType == XmlNodeType.EndElement && xtr.Name == "Hashtable") {
                        objects.Add(lastHashtable);
                    } else if (xtr.NodeType == XmlNodeType.EndElement && xtr.Name == "Controls") {
                        // Anything after the root's end tag is ignored.
                        break;
                    }

                }
                if (groupOwners.Count > 0) {
                    // The tree is built from the owner list and its parallel guids before the
                    // top-level owners are picked out of it.
                    GroupOwner.BuildGroupTree(groupOwners, guids);
                    groups = GroupOwner.GetGroupOwnersForSet(groupOwners.Cast<IGroupable>());
                }

                // This includes the children of the created controls, so controls inside
                // containers are offered to the groups too.
                IEnumerable<IGroupable> igroupables = GetAllIGroupablesInControlSet(objects);

                foreach (IGroupable groups1 in groups) {
                    GroupOwner go = groups1 as GroupOwner;

                    if (go != null) {
                        foreach (IGroupable igroupable in igroupables) {
                            // Each item is offered to every top-level owner; an item that is not
                            // an IDiscreetGroupable is passed as null.
                            Control ctrl = (Control) igroupable;
                            GroupOwner.InsertDiscreetItemsIntoGroupStructure(go, ctrl as IDiscreetGroupable);
                        }

                        // Fresh guids are assigned per top-level owner, after all items have been
                        // inserted.
                        GroupOwner.GenerateNewGuidsForGroupingTree(go);
                    }
                }
                // The result mixes the created controls with the point table, in document order.
                return objects;
            } catch (Exception e) {
                TeltaNexLog.Log(e);
                return null;
            }finally {
                if (xtr != null) {
                    xtr.Close();
                }
            }
            
        }

        /// <summary>
        /// Makes services available from the Designer.
        /// IDesignerHost.GetService calls IServiceContainer.GetService.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType) {
            // Requests go straight to the host, so this fails after Dispose.
            return host.GetService(serviceType);
        }
    }
}
