using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components.VenueFileIO
{
    /// <summary>
    /// Makes the sections of a venue file that is imported into the open venue fit it. Each step
    /// takes the sections' streams and gives the streams to read instead, or null to refuse the
    /// import. Device sections hold a wrapper element with an optional "VenueData" element and
    /// the "Device" element.
    /// </summary>
    public class ImportConflictResolver
    {
        /// <summary>
        /// Puts the imported devices into the workgroup the venue is imported into: their group
        /// paths are taken as paths inside it.
        /// </summary>
        public List<MemoryStream> RepathImportedDevices(List<MemoryStream> streams, string workGroup)
        {
            if (string.IsNullOrEmpty(workGroup) || workGroup == TeltaNexStrings.ROOT_WORKGROUP)
            {
                return streams;
            }
            return streams.Select(stream => Rewrite(stream, delegate(XElement device)
            {
                string path = (string)device.Attribute("GroupPath") ?? string.Empty;
                device.SetAttributeValue("GroupPath", path.Trim(NodeCollection.PathSeparator).Length == 0
                    ? workGroup : NodeCollectionPathHelper.Combine(workGroup, path));
            })).ToList();
        }

        /// <summary>
        /// Refuses the import when it would replace a venue device the signed-in user has no
        /// access to.
        /// </summary>
        public List<MemoryStream> CheckDeviceAccessControl(List<MemoryStream> streams)
        {
            foreach (MemoryStream stream in streams)
            {
                ushort address = Address(DeviceElement(stream));
                if (!AccessControlManager.HasAccess(address))
                {
                    MessageBox.Show("You do not have access to the device at address " + address + ", so the venue cannot be imported.",
                        TeltaNexStrings.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
            }
            return streams;
        }

        /// <summary>
        /// Moves imported devices whose address the venue (or an earlier imported device) already
        /// has to the lowest free address.
        /// </summary>
        public List<MemoryStream> ResolveDeviceConflicts(List<MemoryStream> streams)
        {
            HashSet<ushort> taken = new HashSet<ushort>(NodeCollectionManager.Instance.AddressList);
            return streams.Select(stream => Rewrite(stream, delegate(XElement device)
            {
                ushort address = Address(device);
                if (taken.Contains(address))
                {
                    address = NodeCollection.ACTIVE_DEVICE_ADDRESS_START;
                    while (taken.Contains(address))
                    {
                        address++;
                    }
                    device.SetAttributeValue("Address", address);
                }
                taken.Add(address);
            })).ToList();
        }

        /// <summary>
        /// Imported custom panels need nothing: adding them renames a panel whose name is taken
        /// and gives one whose ID is taken a new ID (see CustomPanelModel.AddPanel).
        /// </summary>
        public List<MemoryStream> ResolveCustomPanelConflicts(List<MemoryStream> streams)
        {
            return streams;
        }

        /// <summary>
        /// Renames imported master panels whose name the venue already has.
        /// </summary>
        public List<MemoryStream> ResolveMasterPanelConflicts(List<MemoryStream> streams)
        {
            List<string> names = new List<string>();
            return streams.Select(delegate(MemoryStream stream)
            {
                XElement panel = XElement.Load(new XmlTextReader(stream) { XmlResolver = null });
                string name = (string)panel.Attribute("Name");
                if (MasterControlPanelManager.Instance.Contains(name) || names.Contains(name))
                {
                    name = MasterControlPanelManager.Instance.GenerateNewPanelName(name, true, names);
                    panel.SetAttributeValue("Name", name);
                }
                names.Add(name);
                return Save(panel);
            }).ToList();
        }

        private static XElement DeviceElement(MemoryStream stream)
        {
            stream.Position = 0;
            XElement root = XElement.Load(new XmlTextReader(stream) { XmlResolver = null });
            stream.Position = 0;
            return root.Elements().First(e => e.Name != "VenueData");
        }

        private static ushort Address(XElement device)
        {
            return Convert.ToUInt16((string)device.Attribute("Address"));
        }

        /// <summary>
        /// The section with its device element changed.
        /// </summary>
        private static MemoryStream Rewrite(MemoryStream stream, Action<XElement> change)
        {
            XElement device = DeviceElement(stream);
            change(device);
            return Save(device.Parent);
        }

        private static MemoryStream Save(XElement root)
        {
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = VenueFileWriter.CreateXMLWriter(stream);
            root.WriteTo(writer);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}
