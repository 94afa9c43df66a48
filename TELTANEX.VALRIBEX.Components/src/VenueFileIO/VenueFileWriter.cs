/*
 * Builds a venue file out of separate sections, each one XML that is deflate-compressed and
 * written one after another, with a header and table of contents at the front. The constructor
 * reserves space at the start of the file for the header and index, then moves past it. Each Write
 * method serializes its section into a MemoryStream made by CreateXMLWriter. CreateVenueFileEntry
 * then hashes and compresses that buffer, appends it to the file, and records its offset and size
 * in tableOfContents. Close must run after the last write, because only Close seeks back and fills
 * in the header and index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Interfaces;
using TELTANEX.VALRIBEX.Utils;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace TELTANEX.VALRIBEX.Components.VenueFileIO
{
    public class VenueFileWriter : IDisposable
    {
        /// <summary>
        /// Output file. After the constructor runs, its position is always the end of the data
        /// written so far, and each new entry's DataIndex is read from it.
        /// </summary>
        protected FileStream venueFile;
        /// <summary>
        /// Index entries in the order their data was appended. WriteHeaderAndIndex writes them out
        /// in this same order.
        /// </summary>
        protected List<VenueFileEntry> tableOfContents;
        /// <summary>
        /// Sizes the reserved index area and is stored in the header. It is fixed at construction,
        /// whatever number of entries is actually written.
        /// </summary>
        protected readonly int NumberOfEntries;

        /// <summary>
        /// Progress callback for the CB variants. It is called after each entry is written, and
        /// returning false stops the remaining writes of that call.
        /// </summary>
        public delegate bool NotifyCB(object owner, EventArgs args);

        /// <summary>
        /// FileMode.Create truncates any existing file of this name. The seek reserves 12 header
        /// bytes plus 33 bytes per entry; for example, numEntries = 4 puts the first data at offset
        /// 12 + 132 = 144.
        /// </summary>
        public VenueFileWriter(string venueFileName, int numEntries)
        {
            venueFile = new FileStream(venueFileName, FileMode.Create);
            NumberOfEntries = numEntries;
            // Position allows table of contents to be written after contents have been written
            venueFile.Seek(12 + NumberOfEntries * 33, SeekOrigin.Begin);
            tableOfContents = new List<VenueFileEntry>(NumberOfEntries);
        }

        /// <summary>
        /// The header section is a single empty Venue element carrying the application key and the
        /// current culture's IETF tag.
        /// </summary>
        public void WriteVenueHeader()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                writer.WriteStartElement("Venue");
                writer.WriteAttributeString("Version", RegistryAccess.ApplicationKey);
                writer.WriteAttributeString("xml:lang", CultureInfo.CurrentCulture.IetfLanguageTag);
                writer.WriteEndElement(); // Venue
                writer.Flush();
                CreateVenueFileEntry(EntryType.Header, stream);
            }
        }

        public void WriteVenueRecalls(MasterVenueRecallCollection venueRecalls)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                venueRecalls.ToXml(writer);
                writer.Flush();
                CreateVenueFileEntry(EntryType.VenueRecalls, stream);
            }
        }

        public void WriteAccessControl()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                AccessControlManager.ToXml(writer);
                writer.Flush();
                CreateVenueFileEntry(EntryType.AccessControl, stream);
            }
        }

        /// <summary>
        /// One stream and one writer are reused for every collection. After each entry
        /// WriteCompressedData leaves the stream at position 0, so the next collection overwrites
        /// the buffer and CreateVenueFileEntry trims any leftover tail.
        /// </summary>
        public void WriteDeviceGroupsCB(List<NodeCollection> nodeCollections, NotifyCB notifyCB, object owner, EventArgs args)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                foreach (NodeCollection nc in nodeCollections)
                {
                    nc.ToXml(writer);
                    writer.Flush();
                    CreateVenueFileEntry(EntryType.DeviceGroup, stream);
                    if (notifyCB != null && !notifyCB(owner, args))
                        return;
                }
            }
        }

        public void WriteDeviceGroups(List<NodeCollection> nodeCollections)
        {
            WriteDeviceGroupsCB(nodeCollections, null, null, null);
        }

        public bool WriteDevices(List<IVenueDevice> deviceList, bool fileExists)
        {
            return WriteDevicesCB(deviceList, fileExists, null, null, null);
        }

        /// <summary>
        /// Each device becomes its own Device entry. The method returns false when the user cancels
        /// a busy dialog or the callback asks to stop. Entries already written before the stop stay
        /// in the table of contents.
        /// </summary>
        public bool WriteDevicesCB(List<IVenueDevice> deviceList, bool fileExists, NotifyCB notifyCB, object owner, EventArgs args)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                foreach (IVenueDevice device in deviceList)
                {
                    // The busy check runs before serializing so that a busy Node is not written.
                    // It runs again after the entry, because the device can go busy during the
                    // write.
                    if (!SafeShowBusyDialog(device, fileExists))
                        return false;

                    // Save any pertinent Node level data here:
                    writer.WriteStartElement("Node");
                    writer.WriteAttributeString("Name", device.Name);

                    IHaveVenueData venueData = device as IHaveVenueData;
                    if (venueData != null)
                        venueData.VenueData.ToXml(writer);

                    // Write Node:
                    device.ToXml(writer);

                    writer.WriteEndElement(); // Node

                    writer.Flush();
                    CreateVenueFileEntry(EntryType.Device, stream);

                    if (notifyCB != null && !notifyCB(owner, args))
                        return false;

                    // Do it again, since it might get busy during the write:
                    if (!SafeShowBusyDialog(device, fileExists))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Devices that are not a Node pass at once. For a Node, the loop repeats while it reports
        /// Busy: OK in the dialog retries the check, and Cancel returns false.
        /// </summary>
        private bool SafeShowBusyDialog(IVenueDevice device, bool fileExists)
        {
            Node n = device as Node;
            if (n == null)
                return true;

            while (n.Busy)
            {
                // SyncRequest suspension is lifted while the dialog is up. The finally block
                // restores the earlier setting on every path, including Cancel and an exception.
                bool currentSuspendedSetting = NodeCollectionManager.Instance.SyncRequest.Suspended;
                try
                {
                    NodeCollectionManager.Instance.SyncRequest.Suspended = false;

                    if (ShowDeviceBusyError(fileExists, true, n) == DialogResult.Cancel)
                        return false;
                }
                catch (Exception e)
				{
					// An exception is logged and the loop goes on, so the busy check is simply
					// repeated.
					TeltaNexLog.Log((ushort)0, logType.Error, logCategory.Software, logPriority.High, DateTime.Now, "WriteDevices", e.ToString());
				}
				finally
				{
                    NodeCollectionManager.Instance.SyncRequest.Suspended = currentSuspendedSetting;
				}
            }
            return true;
        }

        public void WriteCustomControlPanels(List<FormId> panelIds)
        {
            WriteCustomControlPanelsCB(panelIds, null, null, null);
        }

        /// <summary>
        /// Images are marked in a separate first pass under a new garbage-collection tag, so that
        /// an image shared by several panels is marked before any panel is written. Panel ids that
        /// resolve to null are skipped in both passes.
        /// </summary>
        public void WriteCustomControlPanelsCB(List<FormId> panelIds, NotifyCB notifyCB, object owner, EventArgs args)
        {
            // Start of new garbage collection.
            ImageLibrarian.Instance.SetNextGarbageCollectionTag();

            // Mark all the in use images (easier to do it separately from writing the panel
			// since some images are shared by several panels)
            CustomControlPanel panel;
            foreach (FormId id in panelIds)
            {
                panel = CustomPanelModel.Instance.GetCustomPanel(id);
                if (panel != null)
                    panel.MarkImages();
            }

            // Now save the panels
            CustomControlPanel panel1;
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                foreach (FormId id in panelIds)
                {
                    panel1 = CustomPanelModel.Instance.GetCustomPanel(id);

                    if (panel1 != null)
                    {
                        panel1.ToXml(writer);
						writer.Flush();
						CreateVenueFileEntry(EntryType.CustomControlPanel, stream);

						if (notifyCB != null && !notifyCB(owner, args))
							return;
                    }
                }
            }
        }

        public void WriteMasterControlPanels(List<string> panelNames)
        {
            WriteMasterControlPanelsCB(panelNames, null, null, null);
        }

        /// <summary>
        /// Names are translated to FormIds, and names that give a null or empty id are dropped. The
        /// remaining ids are then handed to the List&lt;FormId&gt; overload, so both overloads
        /// write the same way.
        /// </summary>
        public void WriteMasterControlPanelsCB(List<string> panelNames, NotifyCB notifyCB, object owner, EventArgs args)
        {
            //List of panel ids
            List<FormId> panelIds = new List<FormId>();
            FormId formId;

            foreach (string name in panelNames)
			{
				formId = MasterControlPanelManager.Instance.GetFormId(name);
				if (formId != null && !formId.IsEmpty)
					panelIds.Add(formId);
			}

            WriteMasterControlPanelsCB(panelIds, notifyCB, owner, args);
        }

        public void WriteMasterControlPanels(List<FormId> panelIds)
        {
            WriteMasterControlPanelsCB(panelIds, null, null, null);
        }

        /// <summary>
        /// Panels that are missing or have no nodes produce no entry. Each kept panel is written
        /// with a null second argument and its own id.
        /// </summary>
        public void WriteMasterControlPanelsCB(List<FormId> panelIds, NotifyCB notifyCB, object owner, EventArgs args)
        {
            MasterControlPanelItem item;
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                foreach (FormId id in panelIds)
                {
                    item = MasterControlPanelManager.Instance.GetPanel(id);
                    // We don't want to save any panels that have no nodes:
                    if (item != null && item.Nodes.Count >= 1)
                    {
                        item.ToXml(writer, null, id);
                        writer.Flush();
                        CreateVenueFileEntry(EntryType.MasterControlPanel, stream);

                        if (notifyCB != null && !notifyCB(owner, args))
                            return;
                    }
                }
            }
        }

        public void WriteImageLibrarian()
        {
            WriteImageLibrarianCB(null, null, null);
        }

        /// <summary>
        /// Only one entry is written here, so the callback's return value is ignored.
        /// </summary>
        public void WriteImageLibrarianCB(NotifyCB notifyCB, object owner, EventArgs args)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                writer.WriteStartElement("ImageLibrarian");
                ImageLibrarian.Instance.ToXml(writer);
                writer.WriteEndElement();
                writer.Flush();
                CreateVenueFileEntry(EntryType.ImageLibrarian, stream);

                if (notifyCB != null)
					notifyCB(owner, args);
            }
        }

        /// <summary>
        /// WindowSets builds the whole set as an XElement first, and that element is then copied
        /// into the writer.
        /// </summary>
        public void WriteWindowSets(List<FormStateCollection> windowSets)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                XElement xmlSets = WindowSets.ToXml(windowSets);
                xmlSets.WriteTo(writer);
                writer.Flush();
                CreateVenueFileEntry(EntryType.WindowSets, stream);
            }
        }

        /// <summary>
        /// All models go under one VenueViewModel root in a single entry. That entry has the same
        /// EntryType that WriteVenueModel uses for one model written without a wrapper.
        /// </summary>
        public void ExportVenueModel(List<IXmlSupport> models)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);

                // write start tag
                writer.WriteStartElement("VenueViewModel");

                foreach (IXmlSupport model in models)
                {
                    model.ToXml(writer);
                }

                // write end tag
                writer.WriteEndElement();

                writer.Flush();

                CreateVenueFileEntry( EntryType.VenueViewModel, stream);
            }
        }

        public void WriteVenueModel(IXmlSupport venueModel)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                venueModel.ToXml(writer);
                writer.Flush();
                CreateVenueFileEntry( EntryType.VenueViewModel, stream);
            }
        }

        public void WriteVenueViews(IMultiStreamXmlSupport venuePresenter)
        {
            WriteVenueViewsCB(venuePresenter, null, null, null);
        }

        /// <summary>
        /// Unlike the other loops, each stream index gets a fresh MemoryStream and writer. The
        /// result is one VenueViews entry per index, stopping early if the callback returns false.
        /// </summary>
        public void WriteVenueViewsCB(IMultiStreamXmlSupport venuePresenter, NotifyCB notifyCB, object owner, EventArgs args)
        {
            for (int i = 0; i < venuePresenter.XmlStreamCount(); i++)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    XmlTextWriter writer = CreateXMLWriter(stream);
                    venuePresenter.ToXml(i, writer);
                    writer.Flush();
                    CreateVenueFileEntry(EntryType.VenueViews, stream);

                    if (notifyCB != null && !notifyCB(owner, args))
                        return;
                }
            }
        }

        public void WriteScheduler(ISupportSchedulerIO scheduler)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                scheduler.ToXml(writer);
                writer.Flush();
                CreateVenueFileEntry( EntryType.SchedulerModel, stream );
            }
        }

        /// <summary>
        /// A null or empty list still gives an entry, an empty LogicStatements element. The
        /// StatementCount attribute is written only when there is at least one statement.
        /// </summary>
        public void WriteLogicStatements(List<LogicStatement> logicStatements)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                writer.WriteStartElement("LogicStatements");
                if (logicStatements != null && logicStatements.Count > 0)
                {
                    writer.WriteAttributeString("StatementCount", logicStatements.Count.ToString());
                    foreach(LogicStatement logicStatement in logicStatements)
                    {
                        logicStatement.ToXML(writer, true);
                    }
                }
                writer.WriteEndElement(); // LogicStatements
                writer.Flush();
                CreateVenueFileEntry( EntryType.LogicStatement, stream );
            }

        }

        /// <summary>
        /// When VenueStorage is null, the entry is just an empty VenueStorage element. Otherwise
        /// the storage is cast to ISupportLinqXml to write its contents.
        /// </summary>
        public void WriteVenueInfoStore()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                writer.WriteStartElement("VenueStorage");

                if (TeltaNexApplication.VenueStorage != null)
                    ((ISupportLinqXml)TeltaNexApplication.VenueStorage).ToXml(writer);

                writer.WriteEndElement(); // VenueStorage
                writer.Flush();
                CreateVenueFileEntry( EntryType.VenueStorage, stream );
            }
        }

        /// <summary>
        /// Both the composite tree and the band mapping are written inside one CompositeStorage
        /// element, so they share a single entry.
        /// </summary>
        public void WriteCompositeTree()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlTextWriter writer = CreateXMLWriter(stream);
                writer.WriteStartElement("CompositeStorage");

                Composite.WriteCompositeTree(writer);
                CompositeBandMapping.ToXml(writer);

                writer.WriteEndElement(); // CompositeStorage
                writer.Flush();
                CreateVenueFileEntry(EntryType.CompositeTree, stream);
            }
        }

        /// <summary>
        /// The header and index are written before the stream closes. Calling Dispose without Close
        /// leaves the reserved area at the front unwritten.
        /// </summary>
        public void Close()
        {
            WriteHeaderAndIndex();
            venueFile.Close();
        }

        protected void CreateVenueFileEntry(EntryType type, MemoryStream stream)
        {
            CreateVenueFileEntry(type, stream, true);
        }

        /// <summary>
        /// When a reused stream receives shorter XML than the last entry, the old bytes remain past
        /// Position. For example, a second entry of 300 bytes written over a first of 500 gives
        /// Position 300 and Length 500, so the length is cut to 300 before hashing and compressing.
        /// </summary>
        protected void CreateVenueFileEntry(EntryType type, MemoryStream stream, bool handleBufferOverflow)
        {
            // If overflow was allocated, trim data back to what was actually written
            if (handleBufferOverflow && stream.Position < stream.Length)
                stream.SetLength(stream.Position);

            VenueFileEntry entry = new VenueFileEntry(type);
            entry.CalculateHash(stream);
            // The offset is read before writing, so it points at the first compressed byte of this
            // entry.
            entry.DataIndex = venueFile.Position;
            entry.DataSize = WriteCompressedData(stream);
            tableOfContents.Add(entry);
        }

        /// <summary>
        /// Returns true when any entry already in the table of contents has the same HashValue as
        /// newEntry.
        /// </summary>
        protected bool EntryExists(VenueFileEntry newEntry)
        {
            return tableOfContents.Exists(delegate(VenueFileEntry oldEntry)
            {
                return (oldEntry.HashValue == newEntry.HashValue);
            }
            );
        }

        /// <summary>
        /// Compresses the whole buffer from the start, whatever the current position, writes the
        /// result at the file's current position, and returns the compressed length that becomes
        /// the entry's DataSize.
        /// </summary>
        protected long WriteCompressedData(MemoryStream xmlStream)
        {
            xmlStream.Position = 0;
            byte[] uncompressedData = xmlStream.ToArray();

            MemoryStream compressedStream = new MemoryStream();
            DeflaterOutputStream compressor = new DeflaterOutputStream(compressedStream);
            compressor.Write(uncompressedData, 0, uncompressedData.Length);
            // The compressed bytes are read with ToArray, which still works once the MemoryStream
            // is closed.
            compressor.Close();     // Closing the stream ends the compression so the buffer is ready to go
            byte[] compressedData = compressedStream.ToArray();

            venueFile.Write(compressedData, 0, compressedData.Length);
            // Return how many bytes were written to file
            return compressedData.LongLength;
        }

        /// <summary>
        /// Overwrites the area reserved by the constructor: 12 header bytes, then 33 bytes for each
        /// entry in tableOfContents. The file position ends up just after the last index entry.
        /// </summary>
        protected void WriteHeaderAndIndex()
        {
            venueFile.Seek(0, SeekOrigin.Begin);    // Header is at beginning of file:
            VenueFileHeader header = new VenueFileHeader(NumberOfEntries, 2.3f, 0xDEADBEEFu);
            venueFile.Write(header.ToByteArray(), 0, 12);

            // Write all entries
            foreach (VenueFileEntry entry in tableOfContents)
            {
                venueFile.Write(entry.ToByteArray(), 0, 33);
            }
        }
        #region Utility Methods
        /// <summary>
        /// With a null encoding, XmlTextWriter writes UTF-8, and its output is tab-indented one
        /// level per nesting.
        /// </summary>
        public static XmlTextWriter CreateXMLWriter(MemoryStream stream)		// Creates an XmlTextWriter and initializes it to standard settings
        {
            return new XmlTextWriter(stream, null) { Formatting = Formatting.Indented, IndentChar = '\t', Indentation = 1 };
        }

        /// <summary>
        /// Builds a message naming the node by address and name, with separate wording for a device
        /// that went busy during a save and one that is busy before it. The line about the
        /// preserved file is added only when savingOntoExistingFile is true. Returns the button the
        /// user pressed.
        /// </summary>
        public static DialogResult ShowDeviceBusyError(bool savingOntoExistingFile, bool whileSaving, Node n)
        {
            System.Text.StringBuilder message = new System.Text.StringBuilder();
            message.Append("Device ");
            message.Append(n.Address);
            message.Append(" (");
            message.Append(n.Name);
            if (whileSaving)
                message.Append(") went busy while saving the Venue.\r\n");
            else
                message.Append(") is busy.\r\n");
            if (savingOntoExistingFile)
                message.Append("Your existing Venue file has been preserved.\r\n");
            message.Append("Press OK try again now, or Cancel to try again later.");
            return MessageBox.Show(message.ToString(), "Device Busy", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            venueFile.Dispose();
        }

        #endregion

    }
}
