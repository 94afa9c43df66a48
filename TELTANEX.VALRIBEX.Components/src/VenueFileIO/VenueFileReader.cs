/*
 * Loads a venue from a file made of a 12-byte header, a table of 33-byte entry records and
 * zlib-compressed data blocks, each holding one XML document of a given entry type. The
 * constructor opens the file, reads the header and the table, and keeps the file open until Close;
 * each Read method then finds its entries in the table, inflates them into memory streams and
 * hands the XML to the matching model, manager or presenter. The caller chooses which Read methods
 * to run and in what order. While IsImporting is set, an import conflict resolver filters the
 * device and panel streams before they are loaded. An optional progress bar is advanced along the
 * way, and a stopped bar makes most Read methods return early.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Interfaces;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Utils.Exceptions;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace TELTANEX.VALRIBEX.Components.VenueFileIO
{
	/// <summary>
	/// Each reader owns one open FileStream from construction until Close, so Read calls must come
	/// before Close.
	/// </summary>
	public class VenueFileReader
	{
		/// <summary>
		/// Opened read-only in the constructor; DecompressVenueFileEntry seeks in it for every
		/// entry, so it stays open until Close.
		/// </summary>
		private FileStream venueFile;
        /// <summary>
        /// Built once by ConstructIndexTable in file order; every lookup by entry type searches
        /// this list.
        /// </summary>
        private List<VenueFileEntry> tableOfContents;
        /// <summary>
        /// Taken from the header. It picks ScaleFactor, and in ReadDeviceGroup it decides whether a
        /// group's scale is upconverted (below 2.2).
        /// </summary>
        protected float version = 0;
	    /// <summary>
	    /// Present only while IsImporting is true; ResolvePanelConflicts and ResolveDeviceConflicts
	    /// do nothing when it is null.
	    /// </summary>
	    private ImportConflictResolver importResolver;
        private bool isImporting = false;
        public bool IsImporting
        {
            get { return isImporting; }
            // Each assignment of true creates a fresh resolver, so any state held by an earlier
            // resolver is dropped.
            set
            {
                isImporting = value;
                if (isImporting)
                {
                    importResolver = new ImportConflictResolver();
                }
                else
                {
                    importResolver = null;
                }
            }
        }
		/// <summary>
		/// May stay null: AddProgressMessage and UpdateProgress then report success without showing
		/// anything. ReadVenueViews uses it directly, so it must be set when the file has any
		/// VenueView entries.
		/// </summary>
		private ISupportProgressBarThread _progressBar;
        public ISupportProgressBarThread ProgressBar
        {
            get { return _progressBar; }
            set { _progressBar = value; }
        }

        /// <summary>
        /// Layout coordinates in files below version 2.2 are multiplied by 3 and newer ones by 1;
        /// for example, version 2.1 with LocationX 40 gives 120, while version 2.3 keeps 40.
        /// </summary>
        protected int ScaleFactor
        {
            get { return (version >= 2.2f) ? 1 : 3;  }
        }

        /// <summary>
        /// Throws if the file cannot be opened or if the table of contents does not fit in the rest
        /// of the file. The stream stays open in either case where construction got that far.
        /// </summary>
        public VenueFileReader(string venueFileName)
		{
			VenueFileHeader header = OpenFileReadVenueFileHeader(venueFileName);
			version = header.Version;
			// The table is read from the stream position just after the header, so the header must
			// be read first.
			ConstructIndexTable(header.NumberOfEntries);
		}

		private VenueFileHeader OpenFileReadVenueFileHeader(string venueFileName)
		{
			venueFile = new FileStream(venueFileName, FileMode.Open, FileAccess.Read);
            return VenueFileReader.ReadVenueFileHeader(venueFile);
		}

        /// <summary>
        /// Any failure, such as a missing or locked file, gives null instead of an exception;
        /// ReadingNewFileFormat and IsCurrentVenueFileVersion rely on this.
        /// </summary>
        public static VenueFileHeader ReadVenueFileHeader(string fileName)
        {
            VenueFileHeader header;
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    header = VenueFileReader.ReadVenueFileHeader(fs);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return header;
        }

        /// <summary>
        /// Reads the first 12 bytes from the stream's current position, so it must be called on a
        /// freshly opened stream.
        /// </summary>
        private static VenueFileHeader ReadVenueFileHeader(FileStream fs)
        {
            byte[] bytes = new byte[12];
            fs.Read(bytes, 0, bytes.Length);
            VenueFileHeader header = VenueFileHeader.FromByteArray(bytes);
            return header;
        }

		private void ConstructIndexTable(int numEntries)
		{
			long remaining = venueFile.Length - venueFile.Position;
			// Each entry takes 33 bytes, so the remaining length caps the count; for example, 100
			// bytes left allow at most 100 / 33 = 3 entries, and a header claiming 4 is rejected
			// before anything is allocated.
			if (numEntries < 0 || numEntries > remaining / 33)
			{
				throw new InvalidDataException("The venue file table of contents does not match the file length.");
			}
			tableOfContents = new List<VenueFileEntry>(numEntries);
			for (int i = 0; i < numEntries; i++)
			{
                byte[] bytes = new byte[33];
                venueFile.Read(bytes, 0, bytes.Length);
				VenueFileEntry entry = VenueFileEntry.FromByteArray(bytes);
				tableOfContents.Add(entry);
			}
		}

		/// <summary>
		/// If the file has no VenueRecalls entry, the collection is left untouched; otherwise it is
		/// cleared and refilled from the XML.
		/// </summary>
		public void ReadVenueRecalls(MasterVenueRecallCollection venueRecalls)
		{
			MemoryStream stream = GetStreamFromEntry(EntryType.VenueRecalls);
			if (stream == null)
			{
				return;
			}
            XmlTextReader reader = new XmlTextReader(stream);
            // Setting XmlResolver to null stops the reader from fetching external DTDs or
            // entities, so only the inflated bytes are parsed; every reader in this class does the
            // same.
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.MoveToContent();
			venueRecalls.Clear();
			venueRecalls.FromXml(reader);
		}

		public void ReadAccessControl()
		{
			MemoryStream stream = GetStreamFromEntry(EntryType.AccessControl);
			if (stream == null)
			{
				return;
			}
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.MoveToContent();
            // The XML goes to a static manager, so this call changes process-wide access control
            // state rather than anything held by the reader.
            AccessControlManager.FromXml(reader);
		}

		/// <summary>
		/// Used for a normal open. The conflict messages from ReadDeviceGroup are collected in a
		/// local string and then discarded, and the list of new collections is not kept either.
		/// </summary>
		public bool ReadDeviceGroups()
		{
            if (!AddProgressMessage("Reading Device Groups..."))
            {
                return false;
            }
            
            List<MemoryStream> streams = GetStreamsFromEntry(EntryType.DeviceGroup);
			foreach (MemoryStream stream in streams)
			{
                // A stopped progress bar cancels the load, and any groups read before that point
                // stay applied.
                if (!UpdateProgress())
                {
                    return false;
                }

                XElement element;
			    try
			    {
                    element = XElement.Load(new XmlTextReader(stream) { XmlResolver = null });
			    }
			    catch(XmlException)
			    {
                    MessageBox.Show("The venue file that you are trying to load "
                        + "contains some incompatible data that may prevent the file from loading correctly. "
                        + "To resolve this, open the file in System Architect 2.1 and resave the file from that version.",
                        TeltaNexStrings.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
			    }
                string name = element.Attribute("Name").Value;
                string conflictList = string.Empty;
				ReadDeviceGroup(element, name, new List<NodeCollection>(), ref conflictList);
			}
			return true;
		}
        /// <summary>
        /// Used for an import. Group names are rebased under currentWorkGroup, newly created
        /// collections are added to newCollections, and all conflict messages are joined into
        /// conflictList. A conflict does not stop the loop, but it makes the result false.
        /// </summary>
        public bool ReadDeviceGroups(string currentWorkGroup, out string conflictList, List<NodeCollection> newCollections)
        {
            bool retVal = true;
            conflictList = "";
            List<MemoryStream> streams = GetStreamsFromEntry(EntryType.DeviceGroup);
            foreach (MemoryStream stream in streams)
            {
                XElement element = XElement.Load(new XmlTextReader(stream) { XmlResolver = null });
                string name = element.Attribute("Name").Value;
                if (!string.IsNullOrEmpty(currentWorkGroup))
                {
                    name = NodeCollectionPathHelper.Combine(currentWorkGroup, name);
                }
                if (!ReadDeviceGroup(element, name, newCollections, ref conflictList))
                {
                    retVal = false;
                }
            }
            return retVal;
        }


        /// <summary>
        /// A name that already exists updates that group's layout in place. A name that is new
        /// creates the group, unless a rack or line array with the same ID already exists. Returns
        /// false and appends a message to conflictList when the group is refused.
        /// </summary>
        private bool ReadDeviceGroup(XElement element, string name, List<NodeCollection> collections, ref string conflictList)
        {
            double scale = Localization.ParseUnLocalString(element.Attribute("Scale").Value);
            if (version < 2.2f)
            {
                // Only files below version 2.2 go through the upconversion; newer files keep the
                // parsed scale as stored.
                TeltaNexCommon.UpconvertScale(ref scale, 0.1, 0.5);
            }
            NodeCollection collection = NodeCollectionManager.Instance.FindNodeCollectionByPath(name);
            if (collection == null)
            {
                string message = CheckForGroupConflict(element);
                if (message == string.Empty)
                {
                    collection = NodeCollection.FromXml(element, name, ScaleFactor, scale);
                    collections.Add(collection);
                }
                else
                {
                    conflictList += message;
                    return false;
                }
            }
            else
            {
                // An existing container cannot be merged with a group of the same path, so it is
                // reported as a conflict and left unchanged.
                if (collection is ContainerCollection)
                {
                    conflictList += "\nA container named " + collection.Path + " already exists.";
                    return false;
                }
                else
                {
                    // Only the location is multiplied by ScaleFactor; size and scroll position are
                    // copied as stored.
                    collection.LocationHint = new Point(Convert.ToInt32(element.Attribute("LocationX").Value) * ScaleFactor,
                                                        Convert.ToInt32(element.Attribute("LocationY").Value) * ScaleFactor);
                    collection.Size = new Size(Convert.ToInt32(element.Attribute("SizeW").Value),
                                               Convert.ToInt32(element.Attribute("SizeH").Value));
                    collection.ScrollPos = new Point(Convert.ToInt32(element.Attribute("ScrollPosX").Value),
                                                     Convert.ToInt32(element.Attribute("ScrollPosY").Value));
                    collection.Scale = scale;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns an empty string when there is no conflict; otherwise it returns a message that
        /// starts with a newline so several messages can be appended into one list. Elements
        /// without a Type attribute, or with a type other than Rack or LineArray, never conflict.
        /// </summary>
        private string CheckForGroupConflict(XElement element)
        {
            XAttribute attribute = element.Attribute("Type");
            if (attribute != null)
            {
                if (attribute.Value == "Rack" || attribute.Value == "LineArray")
                {
                    // The ID is parsed only for these two types. A missing or non-numeric ID
                    // attribute throws here instead of being reported as a conflict.
                    UInt16 id = Convert.ToUInt16(element.Attribute("ID").Value);
                    if (attribute.Value == "Rack" && NodeCollectionManager.Instance.FindRackById(id) != null)
                    {
                        return "\nA rack with ID " + id + " already exists.";
                    }
                    if (attribute.Value == "LineArray" && NodeCollectionManager.Instance.FindArrayById(id) != null)
                    {
                        return "\nAn array with ID " + id + " already exists.";
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads nothing from the file; it wires up the containers already loaded and always
        /// returns true.
        /// </summary>
        public bool ReadCircuitInfo()
        {
            List<ContainerCollection> collection = new List<ContainerCollection>();
            NodeCollectionManager.Instance.GetNodeCollectionList().ForEach(
                (nc) =>
                {
                    if (nc is ContainerCollection)
                    {
                        collection.Add(nc as ContainerCollection);
                    }
                });
            // Every container sets up its circuits before any container sets up associations, so
            // associations can refer to circuits in other containers.
            collection.ForEach(c => c.SetupCircuits());
            collection.ForEach(c => c.SetupAssociations());

		    return true;
		}

        /// <summary>
        /// Reads device entries and adds the devices to the node collection manager. When
        /// importing, VenueModel entries are read as devices too, and the streams go through the
        /// import resolver first. Conflicting devices are not added; they are appended to
        /// conflictedDevices when that list is given. Returns false when the progress bar stops or
        /// a normal open fails resolution, and throws ImportFailureException when an import fails
        /// resolution.
        /// </summary>
        public bool ReadDevices(string workGroup, Rectangle venueRect, List<DeviceConflictData> conflictedDevices)
        {
            List<DeviceConflictData> conflictList = new List<DeviceConflictData>();
			List<MemoryStream> streams = GetStreamsFromEntry(EntryType.Device);
			if (IsImporting)
			{
                streams.AddRange(GetStreamsFromEntry(EntryType.VenueModel));
			}
		    if (!AddProgressMessage("Resolving Device Conflicts..."))
		    {
		        return false;
            }
		    // Does nothing unless importing. A null result means a resolver stage rejected the set
		    // as a whole.
		    ResolveDeviceConflicts(ref streams, workGroup);
		    if (streams == null)
		    {
		        if (IsImporting)
		        {
                    throw new ImportFailureException("Failed to import Devices");
		        }
		        else
		        {
		            return false;
		        }
		    }
            if (!AddProgressMessage("Reading Devices..."))
            {
                return false;
            }
            // Parsing runs on thread-pool threads, but all AddNode calls below stay on the calling
            // thread and follow the order in which the workers finished, not the order in the
            // file.
            List<DeviceDataForLoading> devicesToAdd = ThreadPoolDevices(streams, ref conflictList);
			foreach (DeviceDataForLoading data in devicesToAdd)
			{
                Node node = data.Device as Node;

                //set the containerType for devices that are found in a GroundStack.
			    if (NodeCollectionManager.Instance.FindGroundStackById(data.VenueData.ContainerId) != null)
			    {
			        IDeviceInfo device = data.Device as IDeviceInfo;
			        if (device != null)
                    {
                        device.ContainerType = DeviceContainerType.GroundStack;
			        }
			    }

			    // A BSS device whose path is not the root workgroup is only logged and is never
			    // added to the venue.
			    if (node != null && TeltaNexCommon.IsBssDevice(node.ClassName) && data.Path != TeltaNexStrings.ROOT_WORKGROUP)
				{
					TeltaNexLog.Log(node.Address, logType.Information, logCategory.DeviceControl, logPriority.Low, DateTime.Now, "Import Device", "Can't import a BSS device into a folder");
				}
                else if (TeltaNexApplication.RunningTourManager)
                {
                    TeltaNexLog.Log(
                        new LogEntry(
                            0,
                            logType.Warning,
                            logCategory.FileAccess,
                            logPriority.High,
                            DateTime.Now,
                            "File Open",
                            "Tour Manager does not allow the usage of folders or rooms.  The device '" + data.Device.Name
                            + "' with the path '" + data.Path + "' was removed and added directly to the venue."));

                    //remove the room from the venue data
                    data.VenueData.Room = string.Empty;
                    
                    // Tour Manager mode places every device at the root workgroup with its room
                    // cleared, so folder and room structure from the file is dropped.
                    NodeCollectionManager.Instance.AddNode(data.Device, TeltaNexStrings.ROOT_WORKGROUP, data.VenueData, 
                        true, SyncReasonType.LoadingFile, FileLoadReasonSubtype.StartingLoad);
                }
				else
				{
                    NodeCollectionManager.Instance.AddNode(data.Device, data.Path, data.VenueData, true, SyncReasonType.LoadingFile, FileLoadReasonSubtype.StartingLoad);
				}
			}
            if (conflictedDevices != null && conflictList.Count > 0)
            {
                conflictedDevices.AddRange(conflictList);
            }
			return true;
		}

        /// <summary>
        /// Queues one ReadDevice call per stream on the thread pool and blocks until all of them
        /// finish. Results and conflicts are gathered under locks into shared lists, and the
        /// conflict list replaces whatever the caller passed in.
        /// </summary>
        private List<DeviceDataForLoading> ThreadPoolDevices(List<MemoryStream> streams, ref List<DeviceConflictData> conflictedDevices)
        {
            List<DeviceDataForLoading> devicesToAdd = new List<DeviceDataForLoading>();
            List<DeviceConflictData> conflictList = new List<DeviceConflictData>();

            if (streams.Count > 0)
            {
                using (AutoResetEvent resetEvent = new AutoResetEvent(false))
                {
                    // Counts down the work items still running; whichever item brings it to zero
                    // signals the event, so WaitOne returns only after every stream has been
                    // handled.
                    int workItems = streams.Count;
                    for (int i = 0; i < streams.Count; i++)
                    {
                        ThreadPool.QueueUserWorkItem((x) =>
                        {
                            // The loop index is passed as state rather than captured, so each work
                            // item reads its own stream.
                            DeviceDataForLoading data = ReadDevice(streams[(int)x], ref conflictList);

                            if (data != null)
                            {
                                lock (devicesToAdd)
                                {
                                    devicesToAdd.Add(data);
                                }
                            }

                            if (Interlocked.Decrement(ref workItems) == 0)
                                resetEvent.Set();
                        }, i);
                    }
                    // With zero streams no work is queued; the Count check above skips the wait,
                    // which would otherwise never end.
                    resetEvent.WaitOne();
                }
            }
            conflictedDevices = conflictList;
            return devicesToAdd;
        }

        /// <summary>
        /// Runs on a pool thread. Returns null when the progress bar has stopped, when the device
        /// conflicts with one already in the venue, or when parsing throws. Exceptions are logged
        /// and swallowed so that the countdown in ThreadPoolDevices still reaches zero.
        /// </summary>
        private DeviceDataForLoading ReadDevice(MemoryStream stream, ref List<DeviceConflictData> conflictedDevices )
        {
            try
            {
                if (!UpdateProgress())
                {
                    return null;
                }
                stream.Seek(0, SeekOrigin.Begin);  // Make sure memory stream is at the beginning
                XmlTextReader reader = new XmlTextReader(stream);
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.MoveToContent();
                // Steps inside the device wrapper element; the next element is either an optional
                // VenueData block or the device element itself.
                reader.ReadStartElement();
                VenueData venueData = new VenueData();
                if (reader.Name == "VenueData")
                {
                    venueData.FromXml(reader);
                }
                string className = reader.GetAttribute("ClassName");
                string name = reader.GetAttribute("Name");
                string path = reader.GetAttribute("GroupPath");
                string containerPath = string.Empty;
                if (path != null)
                {
                    // Drops a trailing device name from GroupPath: "\Stage\Amp1" with name "Amp1"
                    // gives "\Stage" (11 - 4 - 1 = 6 characters). "\Amp1" gives an empty string,
                    // which the next check maps to the root workgroup.
                    containerPath = path.EndsWith(@"\" + name) ? path.Substring(0, path.Length - name.Length - 1) : path;
                }
                if (containerPath == string.Empty)
                {
                    containerPath = TeltaNexStrings.ROOT_WORKGROUP;
                }


                IVenueDevice product = NodeCollectionManager.Instance.CreateProduct(name, className, reader, true, containerPath);
                product.LocationHint = new Point(product.LocationHint.X * ScaleFactor, product.LocationHint.Y * ScaleFactor);

                Node productNode = product as Node;
                // The locate indicator is always turned off on load, so a device is never loaded
                // with it on.
                if (productNode != null && productNode.IsLocateOn)
                {
                    productNode.IsLocateOn = false;
                }
                
                if (NodeCollectionManager.Instance.CheckForInVenueNewDeviceConflict(product, className))
                {
                    if (productNode != null)
                    {
                        // A conflicting device is taken offline and handed back through the
                        // conflict list instead of being loaded.
                        productNode.Online = false;
                    }
                    DeviceConflictData deviceData = new DeviceConflictData(product, containerPath, venueData);
                    // The list is shared by every work item, so additions are serialised.
                    lock (conflictedDevices)
                    {
                        conflictedDevices.Add(deviceData);
                    }
                    return null;
                }
                return new DeviceDataForLoading(product, containerPath, venueData);
            }
            catch (Exception exception)
            {
                TeltaNexLog.Log(0, logType.Error, logCategory.FileAccess, logPriority.High, DateTime.Now, "ReadDevice", exception.ToString());
                return null;
            }
        }

        /// <summary>
        /// For a normal open, panels are loaded directly and duplicate form IDs are refused. For an
        /// import, the streams go through the import resolver and then to the panels presenter.
        /// </summary>
        public void ReadCustomControlPanels(bool isImport)
        {
            if (!AddProgressMessage("Reading Custom Control Panels..."))
            {
                return;
            }
            if (!isImport)
            {
                List<VenueFileEntry> entries = tableOfContents.FindAll(entry => entry.Type == EntryType.CustomControlPanel);
                List<FormId> ids = new List<FormId>();
                foreach (VenueFileEntry entry in entries)
                {
                    if (!UpdateProgress())
                    {
                        return;
                    }
                    using (MemoryStream memoryStream = DecompressVenueFileEntry(entry))
                    {
                        memoryStream.Seek(0, SeekOrigin.Begin);  // Make sure memory stream is at the beginning
                        XmlTextReader reader = new XmlTextReader(memoryStream);
                        reader.XmlResolver = null;
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        reader.MoveToContent();
                        CustomControlPanel panel = new CustomControlPanel();
                        panel.FromXml(reader);

                        // The panel is added before the ID check, so a duplicate has to be removed
                        // again right after it is added.
                        CustomPanelModel.Instance.AddPanel(panel.Name, panel, isImport);
                        // The check covers only panels read earlier in this same file; the first
                        // panel with a given ID wins.
                        if (ids.Contains(panel.FormId))
                        {
                            string message = string.Format("'{0}' has the same panel ID as '{1}' and will not be loaded .", CustomPanelModel.Instance.GetCustomPanelName(panel.FormId), panel.Name);
                            MessageBox.Show(message, "Duplicate Custom Panel ID", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            CustomPanelModel.Instance.RemovePanel(panel.Name);
                        }
                        else
                        {
                            ids.Add(panel.FormId);
                        }
                    }
                }
            }
            else
            {
                List<MemoryStream> streams = GetStreamsFromEntry(EntryType.CustomControlPanel);
                // This step filters only when IsImporting has created a resolver; the isImport
                // argument by itself does not turn conflict resolution on.
                ResolvePanelConflicts(ref streams, EntryType.CustomControlPanel);
                foreach (MemoryStream stream in streams)
                {
                    if(!UpdateProgress())
                    {
                        return;
                    }
                    stream.Seek(0, SeekOrigin.Begin);  // Make sure memory stream is at the beginning
                    CustomPanelsPresenter.Instance.ImportPanels(stream);
                    // Each stream is disposed after import; the streams in the normal branch are
                    // disposed by their using block.
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// The isImporting argument only controls undo recording; conflict filtering still depends
        /// on the IsImporting property.
        /// </summary>
        public void ReadMasterControlPanels(bool isImporting)
        {
            if (!AddProgressMessage("Reading Master Control Panels..."))
            {
                return;
            }
            List<MemoryStream> streams = GetStreamsFromEntry(EntryType.MasterControlPanel);
            ResolvePanelConflicts(ref streams, EntryType.MasterControlPanel);
            foreach (MemoryStream stream in streams)
            {
                if (!UpdateProgress())
                {
                    return;
                }
                // Empty entries are skipped without creating a panel.
                if(stream.Length > 0)
                {
                    stream.Seek(0, SeekOrigin.Begin);  // Make sure memory stream is at the beginning
                    XmlTextReader reader = new XmlTextReader(stream);
                    reader.XmlResolver = null;
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    reader.MoveToContent();
                    MasterControlPanelItem newPanel;
                    // The root element name picks the panel class: MasterChannelPanel gives a
                    // channel panel, and any other name gives a plain master control panel.
                    if (reader.Name == "MasterChannelPanel")
                    {
                        newPanel = new MasterChannelPanelItem(reader);
                    } 
                    else
                    {
                        newPanel = new MasterControlPanelItem(reader);
                    }
                    MasterControlPanelManager.Instance.AddPanel(newPanel);
                    if (isImporting) // If it is importing then need to add undo add
                    {
                        MasterPanelPresenter.Instance.CreateUndoAdd(newPanel);
                    }
                }
            }
        }

        /// <summary>
        /// Returns without changing the library when the file has no ImageLibrarian entry. In that
        /// case Integrating is never set.
        /// </summary>
        public void ReadImageLibrarian(bool isImport)
        {
            if (!AddProgressMessage("Reading Image Librarian..."))
            {
                return;
            }
            if (!UpdateProgress())
            {
                return;
            }
            MemoryStream stream = GetStreamFromEntry(EntryType.ImageLibrarian);
            if (stream == null)
            {
                return;
            }
            // A normal open clears the existing library first and takes the file's handles; an
            // import integrates into it, so a picture of the file at a taken handle gets a free
            // one, and the import's panels are forwarded to it until Close.
            ImageLibrarian.Instance.Integrating = isImport;
            if (!isImport)
            {
                ImageLibrarian.Instance.Clear();
            }
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.MoveToContent();
            ImageLibrarian.Instance.FromXml(reader);
        }

        /// <summary>
        /// Returns the window sets stored in the file, or nine blank sets named WindowSet1 to
        /// WindowSet9 when there is no entry. A stopped progress bar gives an empty list instead of
        /// the blank sets.
        /// </summary>
        public List<FormStateCollection> ReadWindowSets()
        {
            if (!AddProgressMessage("Reading Window Sets..."))
            {
                return new List<FormStateCollection>();
            }
            if (!UpdateProgress())
            {
                return new List<FormStateCollection>();
            }
            MemoryStream stream = GetStreamFromEntry(EntryType.WindowSets);
            if (stream != null)
            {
                XmlTextReader reader = new XmlTextReader(stream);
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.MoveToContent();
                XElement element = XElement.Load(reader);
                if (element != null)
                {
                    return WindowSets.FromXml(element);
                }
            }

            // If we get here, no window set stream exists, so start with a blank set
            List<FormStateCollection> collections = new List<FormStateCollection>();
            for (int i = 1; i <= 9; i++)
            {
                collections.Add(new FormStateCollection("WindowSet" + i));
            }
            // The "Waiting for Devices" message is shown only on this fallback path, not when the
            // file holds window sets.
            AddProgressMessage("Waiting for Devices...");

            return collections;
        }

        /// <summary>
        /// The workgroup is passed to the model through XmlArgs, so the model can place what it
        /// reads under that path.
        /// </summary>
        public void ReadVenueModel(IXmlSupport venueModel, string currentWorkgroup)
        {
            if (!AddProgressMessage("Reading Venue Model..."))
            {
                return;
            }
            if (!UpdateProgress())
            {
                return;
            }
            MemoryStream stream = GetStreamFromEntry(EntryType.VenueModel);
            if (stream == null)
            {
                return; // Not there? no devices yet.
            }
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.MoveToContent();
            venueModel.FromXml(reader, new XmlArgs(currentWorkgroup));
        }

        public void ReadVenueViews(IMultiStreamXmlSupport venueViewPresenter)
        {
            if (!AddProgressMessage("Reading Venue Views..."))
            {
                return;
            }
            if (!UpdateProgress())
            {
                return;
            }
            List<MemoryStream> streams = GetStreamsFromEntry(EntryType.VenueView);
            foreach (MemoryStream stream in streams)
            {
                // Unlike the other Read methods, this loop dereferences the progress bar without a
                // null check.
                if (!_progressBar.IsRunning)
                {
                    return;
                }
                _progressBar.UpdateProgress();
                XmlTextReader reader = new XmlTextReader(stream);
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.MoveToContent();
                venueViewPresenter.FromXml(reader);
            }
        }

        /// <summary>
        /// The scheduler comes in by ref but is never reassigned; it is filled through its own
        /// FromXml.
        /// </summary>
        public void ReadScheduler(ref ISupportSchedulerIO scheduler)
        {
            if (!AddProgressMessage("Reading Scheduler..."))
            {
                return;
            }
            if (!UpdateProgress())
            {
                return;
            }
            MemoryStream stream = GetStreamFromEntry(EntryType.Scheduler);
            if (stream == null)
            {
                return;
            }
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.MoveToContent();
            scheduler.FromXml(reader);
        }

        /// <summary>
        /// Statements are appended to the caller's list, which is not cleared first.
        /// </summary>
        public void ReadLogicStatements(ref List<LogicStatement> logicStatements)
        {
            if (!AddProgressMessage("Reading Logic Statements..."))
            {
                return;
            }
            if (!UpdateProgress())
            {
                return;
            }
            uint logicStatementCount = 0;
            MemoryStream stream = GetStreamFromEntry(EntryType.LogicStatements);
            if (stream != null)
            {
                stream.Seek(0, SeekOrigin.Begin);  // Make sure memory stream is at the beginning
                XmlTextReader reader = new XmlTextReader(stream);
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.MoveToContent();
                string countString = reader.GetAttribute("StatementCount");
                // A missing or non-numeric StatementCount leaves the list unchanged. Otherwise
                // exactly that many LogicStatementObject elements are read; for example, a count
                // of 2 reads two objects and then stops even if more follow.
                if (uint.TryParse(countString, out logicStatementCount))
                {
                    reader.ReadStartElement("LogicStatements");
                    for (; logicStatementCount > 0; logicStatementCount--)
                    {
                        reader.ReadStartElement("LogicStatementObject");
                        LogicStatement ls = new LogicStatement();
                        ls.FromXML(reader, true);
                        reader.ReadEndElement(); // End LogicStatementObject
                        logicStatements.Add(ls);
                    }
                }
            }
        }

        public void ReadVenueInfoStore()
        {
            if (!AddProgressMessage("Reading Venue Info Store..."))
            {
                return;
            }
            if (!UpdateProgress())
            {
                return;
            }
            MemoryStream stream = GetStreamFromEntry(EntryType.VenueDataStorage);
            if (stream == null)
            {
                return;
            }
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.MoveToContent();
            XElement element = XElement.Load(reader);
            // When the application has no venue storage, the parsed element is discarded.
            if (element != null && TeltaNexApplication.VenueStorage != null)
            {
                ((ISupportLinqXml)TeltaNexApplication.VenueStorage).FromXml(element);
            }
        }

        /// <summary>
        /// Runs without progress messages or cancellation checks.
        /// </summary>
        public void ReadGroupingTree()
        {
            MemoryStream stream = GetStreamFromEntry(EntryType.CompositeGroupings);
            if (stream != null)
            {
                using (stream)
                {
                    XElement element = XElement.Load(new XmlTextReader(stream) { XmlResolver = null });
                    // The tree may be the root element itself or a CompositeTree child of a
                    // wrapper that can also carry a CompositeBandMapping.
                    if (element.Name == "CompositeTree")
                    {
                        Composite.ReadCompositeTree(element);
                    }
                    else
                    {
                        Composite.ReadCompositeTree(element.Element("CompositeTree"));
                    }
                    XElement mapping = element.Element("CompositeBandMapping");
                    if (mapping != null)
                    {
                        CompositeBandMapping.FromXml(mapping);
                    }
                    // Runs after both the tree and the band mapping are read, and also when there
                    // is no mapping.
                    Composite.XmlHelper.PostLoadCleanup();
                }
            }
        }

		public void Close()
		{
			// Ends the integration of an import's pictures (ReadImageLibrarian).
			ImageLibrarian.Instance.Integrating = false;
			// Decompressed streams handed out earlier stay usable after this, but any later Read
			// call fails, because DecompressVenueFileEntry seeks in the closed file.
			venueFile.Close();
		}

		/// <summary>
		/// Returns only the first entry of the type in table order, inflated into a new stream, or
		/// null when the type is absent. Entries of the same type after the first are ignored.
		/// </summary>
		protected MemoryStream GetStreamFromEntry(EntryType type)
		{
			VenueFileEntry found = tableOfContents.Find(delegate(VenueFileEntry entry)
			{
				return entry.Type == type;
			});

			if (found != null)
			{
				return DecompressVenueFileEntry(found);
			}
			return null;
		}

        /// <summary>
        /// Counts the entries of ten types; VenueRecalls, AccessControl, VenueDataStorage and
        /// CompositeGroupings entries are left out of the count.
        /// </summary>
        public int CountStreamsForProgressBar
        {
            get
            {
                List<VenueFileEntry> entries = tableOfContents.FindAll(delegate(VenueFileEntry entry)
                {
                    return ((entry.Type == EntryType.DeviceGroup) || 
                            (entry.Type == EntryType.MasterControlPanel) || 
                            (entry.Type == EntryType.Device) || 
                            (entry.Type == EntryType.CustomControlPanel) ||
                            (entry.Type == EntryType.WindowSets) ||
                            (entry.Type == EntryType.VenueView) || 
                            (entry.Type == EntryType.ImageLibrarian) ||
                            (entry.Type == EntryType.Scheduler) ||
                            (entry.Type == EntryType.LogicStatements) ||
                            (entry.Type == EntryType.VenueModel));
                });
                return entries.Count;
            }
        }

		/// <summary>
		/// Inflates every entry of the type in table order, all at once, so the whole set is held
		/// in memory together. Returns an empty list when there are none.
		/// </summary>
		protected List<MemoryStream> GetStreamsFromEntry(EntryType type)
		{
            List<VenueFileEntry> entries = tableOfContents.FindAll(delegate(VenueFileEntry entry)
            {
                return entry.Type == type;
            });

			List<MemoryStream> streams = new List<MemoryStream>();
            long size = 0;
			foreach (VenueFileEntry entry in entries)
			{
                MemoryStream ms = DecompressVenueFileEntry(entry);
			    streams.Add(ms);
                size += ms.Length;
                // Forces a collection after any single stream of at least 349525 bytes, or once
                // the running total passes 3 MiB; with four 1 MiB streams the total is exactly
                // 3145728 after the third (not more), so the collection happens after the fourth
                // and the total restarts at zero.
                if (ms.Length >= 349525 || size > 3 * 1024 * 1024)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    size = 0;
                }
			}
			return streams;
		}

		/// <summary>
		/// Reads the entry's compressed bytes into memory and inflates them with the zlib inflater
		/// into a new stream that the caller owns. The read moves the shared file position, so this
		/// must not run on two threads at once.
		/// </summary>
		protected MemoryStream DecompressVenueFileEntry(VenueFileEntry entry)
		{
			long dataIndex = entry.DataIndex;
			long dataSize = entry.DataSize;
			// Rejects entries that lie outside the file before allocating; for example, with a
			// 1000-byte file, index 900 and size 200 fail because 200 is more than 1000 - 900 =
			// 100.
			if (dataIndex < 0 || dataSize < 0 || dataIndex > venueFile.Length || dataSize > venueFile.Length - dataIndex)
			{
				throw new InvalidDataException("A venue file entry lies outside the file.");
			}
			byte[] streamData = new byte[dataSize];
			venueFile.Seek(dataIndex, SeekOrigin.Begin);
			venueFile.Read(streamData, 0, streamData.Length);

			MemoryStream expanded = new MemoryStream();
			using (InflaterInputStream zipStream = new InflaterInputStream(new MemoryStream(streamData)))
			{
				byte[] data = new byte[4096];
				int size;
				do
				{
					// Copies 4096 bytes at a time until the inflater returns 0. The last pass
					// writes zero bytes, which changes nothing.
					size = zipStream.Read(data, 0, data.Length);
					expanded.Write(data, 0, size);
				} while (size > 0);
			}

			// Rewound so callers can parse from the first byte without seeking.
			expanded.Position = 0;
			return expanded;
		}

		/// <summary>
		/// A file that cannot be opened or read counts as not being in the new format.
		/// </summary>
		public static bool ReadingNewFileFormat(string fileName)
		{
            VenueFileHeader header = VenueFileReader.ReadVenueFileHeader(fileName);
            if (header == null)
            {
                return false;
            }

			// Only the magic value is compared; the version is not checked here.
			return (header.Magic == HeaderMagicValue);
		}

		private const uint HeaderMagicValue = 0xDEADBEEF;

        /// <summary>
        /// A missing file counts as current, while an unreadable one does not. Only an exact header
        /// version of 2.3 counts as current, so 2.2 and 2.4 both give false.
        /// </summary>
        public static bool IsCurrentVenueFileVersion(string filename)
        {
            if (!File.Exists(filename))
            {
                return true;
            }
            
            VenueFileHeader header = VenueFileReader.ReadVenueFileHeader(filename);
            return (header != null && header.Version == 2.3f);
        }

        /// <summary>
        /// Both progress helpers return false only when a progress bar is attached and has stopped
        /// running, which callers treat as a cancelled load.
        /// </summary>
        private bool AddProgressMessage(string message)
        {
            if (_progressBar != null)
            {
                if(!_progressBar.IsRunning)
                {
                    return false;
                }
                _progressBar.AddProgressMessage(message);
            }
            return true;
        }
        private bool UpdateProgress()
        {
            if (_progressBar != null)
            {
                if (!_progressBar.IsRunning)
                {
                    return false;
                }
                _progressBar.UpdateProgress();
            }
            return true;
        }

        /// <summary>
        /// Replaces the stream list with the resolver's result for the given panel type. Does
        /// nothing when not importing or when the progress bar has stopped.
        /// </summary>
        private void ResolvePanelConflicts(ref List<MemoryStream> streams, EntryType type)
        {
            if (importResolver != null)
            {
                if (!AddProgressMessage("Resolving Panel Conflicts..."))
                {
                    return;
                }
                if(type == EntryType.CustomControlPanel)
                {
                    streams = importResolver.ResolveCustomPanelConflicts(streams);
                }
                else if(type == EntryType.MasterControlPanel)
                {
                    streams = importResolver.ResolveMasterPanelConflicts(streams);
                }
            }
        }

        /// <summary>
        /// Runs three resolver stages in order, repath, access control check and conflict
        /// resolution, each on the previous stage's output. A null from any stage skips the rest
        /// and is passed back to the caller.
        /// </summary>
        private void ResolveDeviceConflicts(ref List<MemoryStream> streams, string workGroup)
        {
            if (importResolver != null)
            {
                // need to repath before doing the access control check.
			    if (streams != null)
			    {
			        streams = importResolver.RepathImportedDevices(streams, workGroup);
			    }

			    if(streams != null)
			    {
			        streams = importResolver.CheckDeviceAccessControl(streams);
                }
                if(streams != null)
			    {
			        streams = importResolver.ResolveDeviceConflicts(streams);
			    }
            }
        }

        /// <summary>
        /// Reads the device entries one by one on the calling thread, without the import resolver,
        /// progress bar or ScaleFactor, and returns only the devices that are Nodes. The callback
        /// can end the loop early by returning false.
        /// </summary>
        public DeviceDataForLoading[] LoadVenueFileNodes(
            NodeCollectionManager.LoadVenueFileNodesCallback callBack,
            object userContext)
        {
            List<DeviceDataForLoading> devicesToAdd = new List<DeviceDataForLoading>();
            List<MemoryStream> streams = GetStreamsFromEntry(EntryType.Device);

            foreach (MemoryStream stream in streams)
            {
                XmlTextReader reader = new XmlTextReader(stream);
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.MoveToContent();
                reader.ReadStartElement();
                VenueData venueData = new VenueData();
                if (reader.Name.Equals("VenueData"))
                {
                    venueData.FromXml(reader);
                }
                string className = reader.GetAttribute("ClassName");
                string name = reader.GetAttribute("Name");
                string address = reader.GetAttribute("Address");
                string groupPath = reader.GetAttribute("GroupPath");

                string containerPath = string.Empty;

                if (groupPath != null)
                {
                    // Same path trimming as ReadDevice, but an empty result becomes "\" instead of
                    // the root workgroup string.
                    containerPath = groupPath.EndsWith(@"\" + name) ? groupPath.Substring(0, groupPath.Length - name.Length - 1) : groupPath;
                }
                if (containerPath == string.Empty)
                {
                    containerPath = @"\";
                }

                try
                {
                    // A missing Address attribute converts to 0, while a value outside the UInt16
                    // range throws and is logged below.
                    IVenueDevice device = NodeCollectionManager.CreateProduct(name,
                                                                  className,
                                                                  Convert.ToUInt16(address),
                                                                  false,
                                                                  reader, true /*do init*/, containerPath);
                    if (device is Node)
                    {
                        Node node = device as Node;
                        
                        // Patch: embedded lists are special so the path can follow this behavior only here instead of
                        // causing problems with the common accessor methods.
                        node.LoadSimGroupPath = groupPath;

                        devicesToAdd.Add(new DeviceDataForLoading(node, containerPath, venueData));
                    }

                    if ((callBack != null)
                        && !callBack(userContext))
                    {
                        // Devices already collected are still returned when the callback stops the
                        // loop.
                        break;
                    }
                }
                catch (Exception exception)
                {
                    // A failing device is logged as a warning with its class name as the source,
                    // and the loop moves on to the next stream.
                    TeltaNexLog.Log(0, logType.Warning, logCategory.FileAccess, logPriority.High, DateTime.Now, className, exception.ToString());
                }
            }
            return devicesToAdd.ToArray();
        }
    }
}
