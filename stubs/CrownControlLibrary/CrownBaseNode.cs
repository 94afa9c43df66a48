// Stand-in for CrownControlLibrary's node base: the engine of a device model. It builds the model
// from the product's virtual device factory when the node is made (for a new or discovered
// device, or from a venue file), keeps the device's windows and presets, encodes preset values,
// reads and writes preset files, and pushes the model to the device (or, for a device found on
// the network, reads the device's state) and keeps its meters subscribed when it comes online.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Raize.CodeSiteLogging;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace CrownControlLibrary
{
    public abstract class CrownBaseNode : Node
    {
        private const string PRESET_TAG = "Preset";
        private const string ENTRY_TAG = "Entry";
        private const string OBJECT_TAG = "Object";

        /// <summary>
        /// The proxy of the product window last made by FormFactory.
        /// </summary>
        protected FormProxy completeFormProxy;

        private CrownBaseObj _presetObj;
        private List<Form> _childWindowList = new List<Form>();
        private ushort _currentPresetNumber;
        private bool _sendFlagsToDevice = true;
        private bool _deviceSupportsVenueData;
        private bool _deviceSupportsVenueDataV3;

        #region Construction

        /// <summary>
        /// A new or discovered device: the model is built and initialised at once.
        /// </summary>
        protected CrownBaseNode(ushort address, bool online, IQMessaging msg)
            : base(address, online, msg)
        {
            BuildModel();
            InitializeNodeManager(online);
        }

        /// <summary>
        /// A device read from a venue file: the model is built and takes the saved values (see
        /// FromXml, which initialises it when it was not yet).
        /// </summary>
        protected CrownBaseNode(ushort address, bool online, IQMessaging msg, XmlTextReader r)
            : base(address, online, msg)
        {
            BuildModel();
            FromXml(r);
        }

        /// <summary>
        /// Makes virtual device 0 (the node manager with the product's objects) and takes the
        /// node's class from it and its class name from the product's definition.
        /// </summary>
        private void BuildModel()
        {
            VirtualDevice nm = VirtualDeviceFactory(0);
            VirtualDevices.Add(nm);
            ClassID = nm.ClassID;
            object[] definitions = GetType().GetCustomAttributes(typeof(ProductDefinitionNode), true);
            if (definitions.Length > 0)
            {
                ClassName = ((ProductDefinitionNode)definitions[0]).NodeManagerClassName;
            }
            Name = ClassName;
            NodeOnlineStatusChanged += new NodeOnlineStatusChangedHandler(CrownBaseNode_NodeOnlineStatusChanged);
        }

        public override void Dispose()
        {
            NodeOnlineStatusChanged -= new NodeOnlineStatusChangedHandler(CrownBaseNode_NodeOnlineStatusChanged);
            UnInitializeNodeManager();
            base.Dispose();
        }

        #endregion

        #region Model

        /// <summary>
        /// Makes a virtual device with its objects and state variables.
        /// </summary>
        public abstract VirtualDevice VirtualDeviceFactory(byte index);

        /// <summary>
        /// The object a device message addresses.
        /// </summary>
        public abstract Object ObjectFactory(ushort ClassID, uint Address, byte vdIndex);

        /// <summary>
        /// The state variable a device message addresses.
        /// </summary>
        public abstract StateVariable StateVariableFactory(ushort ClassID, ushort Index, Object anObj);

        /// <summary>
        /// Prepares the model for use once it is built: groups the state variables into their
        /// processing blocks.
        /// </summary>
        public virtual void InitializeNodeManager(bool online)
        {
            SetupSVBuddies();
        }

        /// <summary>
        /// Takes down what InitializeNodeManager set up; the device's windows are closed.
        /// </summary>
        public virtual void UnInitializeNodeManager()
        {
            while (_childWindowList.Count > 0)
            {
                Form form = _childWindowList[0];
                form.Close();
                _childWindowList.Remove(form);
            }
        }

        /// <summary>
        /// Sets the processing blocks (buddies) of the state variables; a plain node has none.
        /// </summary>
        protected virtual void SetupSVBuddies()
        {
        }

        /// <summary>
        /// The object that holds the presets, once the model has found it.
        /// </summary>
        public CrownBaseObj PresetObj
        {
            get { return _presetObj; }
            set { _presetObj = value; }
        }

        public CrownBaseObj GetPresetObject()
        {
            return _presetObj;
        }

        /// <summary>
        /// Puts every meter at the bottom of its range.
        /// </summary>
        protected void SetAllMetersToMinValue()
        {
            foreach (Object obj in NodeManager.Objects)
            {
                foreach (StateVariable sv in obj.StateVariables)
                {
                    if (sv.IsSensor)
                    {
                        sv.Value = sv.Min;
                        sv.FireChangeNotification(this, eSvChangeType.AppNotification);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the flags of the state variables are sent to the device with their other
        /// attributes.
        /// </summary>
        public bool SendFlagsToDevice
        {
            get { return _sendFlagsToDevice; }
            set { _sendFlagsToDevice = value; }
        }

        public bool DeviceSupportsVenueData
        {
            get { return _deviceSupportsVenueData; }
            set { _deviceSupportsVenueData = value; }
        }

        public bool DeviceSupportsVenueDataV3
        {
            get { return _deviceSupportsVenueDataV3; }
            set { _deviceSupportsVenueDataV3 = value; }
        }

        /// <summary>
        /// Runs a command a host names; true when the node knows it. A plain node knows none.
        /// </summary>
        public virtual bool Execute(string cmd, params object[] args)
        {
            return false;
        }

        /// <summary>
        /// Whether the settings of an object of one class may be pasted into one of another; a
        /// plain node allows it between objects of the same class.
        /// </summary>
        public virtual bool CanPasteBetween(uint SourceClassID, uint DestClassID)
        {
            return SourceClassID == DestClassID;
        }

        #endregion

        #region Device

        /// <summary>
        /// A device that came online gets the model's values (presets included), or, when it was
        /// found on the network (ReadFromDevice), has its own read into the model once; either
        /// way it is asked again for the values that are shown.
        /// </summary>
        private void CrownBaseNode_NodeOnlineStatusChanged(Node node)
        {
            if (Online)
            {
                if (ReadFromDevice)
                {
                    ReadFromDevice = false;
                    RequestData();
                }
                else
                {
                    SendData(true);
                }
                ReSubscribe();
            }
        }

        /// <summary>
        /// Renews the device subscriptions of the values that are shown, after (re)connecting.
        /// </summary>
        protected abstract void ReSubscribe();

        /// <summary>
        /// Sends the values of the model's state variables to the device.
        /// </summary>
        public abstract void SendAllStateVariables(bool includePresets);

        public abstract void SendAllStateVariables();

        /// <summary>
        /// Pushes the model to the device. Derived models send their values and tables and then
        /// call this, which marks the device's current preset.
        /// </summary>
        public virtual void SendData(bool withPresets)
        {
            if (_currentPresetNumber != 0)
            {
                NodeManager.SetAttribute(NodeManagerAttributeIDs.CurrentPreset, eSvValueTypes.SV_DT_UINT16, _currentPresetNumber);
                NodeManager.SendSetAttributes(new ushort[] { NodeManagerAttributeIDs.CurrentPreset });
            }
        }

        /// <summary>
        /// Reads the model from the device. Derived models ask for their values and tables and
        /// then call this, which asks for the device's identity attributes.
        /// </summary>
        public virtual void RequestData()
        {
            if (Online && Messaging != null)
            {
                Messaging.SendGetAttributesInfo(IdentityAttributes(), IQAddress);
            }
        }

        private static ATTRIB_DATA[] IdentityAttributes()
        {
            ushort[] ids = { (ushort)eSvAttributes.ClassName, (ushort)eSvAttributes.DeviceName, (ushort)eSvAttributes.SerialNumber };
            ATTRIB_DATA[] attributes = new ATTRIB_DATA[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                attributes[i] = new ATTRIB_DATA();
                attributes[i].ID = ids[i];
                attributes[i].Type = eSvValueTypes.SV_DT_STRING;
                attributes[i].Val = "";
            }
            return attributes;
        }

        /// <summary>
        /// Subscribes to every value of the online device (mode 5 with their attributes, 1
        /// without), at a rate in milliseconds.
        /// </summary>
        protected void SendSvSubscribeAll(byte mode, ushort rate)
        {
            if (Online && Messaging != null)
            {
                Messaging.SendSvSubscribeAll(Messaging.MyAddress, mode, rate, false, IQAddress, Messaging.MyAddress, 0);
            }
        }

        /// <summary>
        /// Subscribes to the online device's event log entries of the categories given.
        /// </summary>
        protected void SendSubscribeEventLog(ushort maxEntries, uint categories)
        {
            if (Online && Messaging != null)
            {
                Messaging.SendSubscribeEventLog(maxEntries, categories, IQAddress);
            }
        }

        /// <summary>
        /// Asks the device for the settings of its network interfaces, when it is online and
        /// discovery knows it.
        /// </summary>
        protected void GetNetworkAddresses(bool online)
        {
            if (!online || Messaging == null)
            {
                return;
            }
            GUID_BLOCK_TYPE guid = NodeCollectionManager.Instance.GetGuidForNode(Address);
            if (guid != null)
            {
                Messaging.SendGetNetworkInfoRequest(guid, IQAddress, Messaging.MyAddress, 0);
            }
        }

        #endregion

        #region Windows and help

        /// <summary>
        /// The device's open windows; each registers itself when it opens and leaves when it
        /// closes.
        /// </summary>
        public List<Form> ChildWindowList
        {
            get { return _childWindowList; }
        }

        /// <summary>
        /// The name of the program the node runs in.
        /// </summary>
        public string AssemblyName
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry == null ? "" : entry.GetName().Name;
            }
        }

        /// <summary>
        /// The folder of the device's library, ending in a separator.
        /// </summary>
        public string AssemblyPath
        {
            get { return Path.GetDirectoryName(GetType().Assembly.Location) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The device's help file, relative to the program.
        /// </summary>
        public virtual string HelpChmName
        {
            get { return ""; }
        }

        public string GetHelpChmName()
        {
            return HelpChmName;
        }

        /// <summary>
        /// The help page of a panel or object; a plain node has none.
        /// </summary>
        public virtual string GetHelpFileName(uint objAddr)
        {
            return "";
        }

        /// <summary>
        /// The product name written into preset files (and checked when one is read).
        /// </summary>
        public virtual string GetFileProductName()
        {
            return ClassName;
        }

        #endregion

        #region Presets

        public virtual ushort GetLastPresetSVID()
        {
            return 0;
        }

        public virtual ushort GetPresetValidSVID()
        {
            return 0;
        }

        /// <summary>
        /// The IDs of the preset name state variables, preset 1 first; none for a plain node.
        /// </summary>
        public virtual ushort[] GetPresetNameIDs()
        {
            return new ushort[0];
        }

        public virtual ushort[] GetPresetDataIDs()
        {
            return new ushort[0];
        }

        /// <summary>
        /// Whether a preset may not be overwritten or moved.
        /// </summary>
        public virtual bool PresetIsLocked(ushort presetNr)
        {
            return false;
        }

        public abstract bool IsPresetNameSV(StateVariable sv);
        public abstract bool IsPresetDataSV(StateVariable sv);
        public abstract ushort PresetNameID(ushort presetNr);
        public abstract ushort PresetDataID(ushort presetNr);
        public abstract ushort PresetNameIDToPresetNr(ushort anID);
        public abstract String[] GetPresetNames();

        /// <summary>
        /// Keeps the values of the last recalled preset to compare the settings with.
        /// </summary>
        public abstract void CreatePresetCompareSvs();

        /// <summary>
        /// Sets the preset-valid state variable by whether the settings still equal the last
        /// recalled preset.
        /// </summary>
        public abstract void CompareToPresetCompareSvs();

        /// <summary>
        /// Applies a stored preset to the state variables.
        /// </summary>
        public abstract void PresetToSVs(ushort presetNr);

        /// <summary>
        /// Stores the current settings as a preset.
        /// </summary>
        protected internal abstract void SVsToPreset(ushort presetNr, String presetName);

        /// <summary>
        /// The current settings as a preset blob.
        /// </summary>
        public abstract byte[] SVsToPresetBlob();

        public abstract byte[] PresetEntriesToPresetBlob(List<PresetEntry> presetEntries);

        public abstract List<PresetEntry> ParsePresetBlob(byte[] blob);

        /// <summary>
        /// Reads a preset file into a preset.
        /// </summary>
        public abstract void PresetFromFile(String fileName, ushort presetNr);

        /// <summary>
        /// The entries of a stored preset.
        /// </summary>
        public List<PresetEntry> ParsePresetBlob(ushort presetNr)
        {
            String name = null;
            byte[] blob = null;
            GetPresetNameAndData(presetNr, ref name, ref blob);
            return ParsePresetBlob(blob ?? new byte[0]);
        }

        /// <summary>
        /// The preset last recalled (or stored); setting it also sets the last-preset state
        /// variable and tells its listeners.
        /// </summary>
        public ushort CurrentPresetNumber
        {
            get { return _currentPresetNumber; }
            set
            {
                _currentPresetNumber = value;
                PresetNumber = value;
                StateVariable last = _presetObj == null ? null : _presetObj.StateVariables[GetLastPresetSVID()];
                if (last != null)
                {
                    last.Value = value;
                    last.FireChangeNotification(this, eSvChangeType.AppNotification);
                }
            }
        }

        /// <summary>
        /// Recalls a preset through the node manager (on the device when online, on the model
        /// when offline).
        /// </summary>
        public void RecallPreset(ushort presetNr)
        {
            NodeManager.SendRecall((byte)eAction.LocalRecall, presetNr, 0);
        }

        public void GetPresetNameAndData(ushort presetNr, ref String name, ref byte[] blob)
        {
            StateVariable nameSV = _presetObj.StateVariables[PresetNameID(presetNr)];
            StateVariable dataSV = _presetObj.StateVariables[PresetDataID(presetNr)];
            name = nameSV == null ? null : nameSV.Value as string;
            blob = dataSV == null ? null : dataSV.Value as byte[];
        }

        /// <summary>
        /// Stores a preset's name and blob and tells the listeners of both.
        /// </summary>
        public void StorePresetNameAndData(ushort presetNr, String name, byte[] blob)
        {
            StateVariable nameSV = _presetObj.StateVariables[PresetNameID(presetNr)];
            StateVariable dataSV = _presetObj.StateVariables[PresetDataID(presetNr)];
            if (nameSV != null && name != null)
            {
                nameSV.Value = name;
                nameSV.FireChangeNotification(this, eSvChangeType.AppNotification);
            }
            if (dataSV != null)
            {
                dataSV.Value = blob;
                dataSV.FireChangeNotification(this, eSvChangeType.AppNotification);
            }
        }

        /// <summary>
        /// Clears the from-a-preset mark of every preset state variable.
        /// </summary>
        protected void ClearModifiedFlagOnPresetSVs()
        {
            foreach (StateVariable sv in PresetStateVariables())
            {
                sv.Flags = sv.Flags & ~SVFLAGS.PRESET_TYPE_SV;
            }
        }

        /// <summary>
        /// A preset holds only the values that differ from their defaults, so every preset state
        /// variable a recalled preset did not set (it has no from-a-preset mark) takes its
        /// default.
        /// </summary>
        protected void SetPresetSVsToDefault()
        {
            foreach (StateVariable sv in PresetStateVariables())
            {
                if ((sv.Flags & SVFLAGS.PRESET_TYPE_SV) == 0 && sv.DefaultValue != null && !sv.IsDefault)
                {
                    sv.Value = sv.DefaultValue;
                    if (!Online)
                    {
                        sv.FireChangeNotification(null, eSvChangeType.AppNotification);
                    }
                }
            }
        }

        private List<StateVariable> PresetStateVariables()
        {
            List<StateVariable> svs = new List<StateVariable>();
            foreach (Object obj in NodeManager.Objects)
            {
                foreach (StateVariable sv in obj.StateVariables)
                {
                    CrownBaseSV csv = sv as CrownBaseSV;
                    if (csv != null && csv.IncludeInPreset)
                    {
                        svs.Add(sv);
                    }
                }
            }
            return svs;
        }

        #endregion

        #region Preset files

        /// <summary>
        /// Writes a stored preset to a file: its name and product, and one entry per value with
        /// the object and state variable it belongs to and the value's bytes.
        /// </summary>
        public void PresetToFile(String fileName, ushort presetNr)
        {
            String name = null;
            byte[] blob = null;
            GetPresetNameAndData(presetNr, ref name, ref blob);
            XmlTextWriter w = new XmlTextWriter(fileName, Encoding.UTF8);
            try
            {
                w.Formatting = Formatting.Indented;
                w.WriteStartDocument();
                w.WriteStartElement(PRESET_TAG);
                w.WriteAttributeString("Product", GetFileProductName());
                w.WriteAttributeString("Name", name ?? "");
                foreach (PresetEntry entry in ParsePresetBlob(blob ?? new byte[0]))
                {
                    w.WriteStartElement(ENTRY_TAG);
                    w.WriteAttributeString("Object", entry.ObjName ?? "");
                    w.WriteAttributeString("ObjAddress", entry.ObjAddress.ToString(CultureInfo.InvariantCulture));
                    w.WriteAttributeString("SV", entry.SVName ?? "");
                    w.WriteAttributeString("SVID", entry.SVID.ToString(CultureInfo.InvariantCulture));
                    w.WriteAttributeString("Type", ((byte)entry.DataType).ToString(CultureInfo.InvariantCulture));
                    w.WriteAttributeString("Value", Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
                    w.WriteAttributeString("Raw", entry.RawValue);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            finally
            {
                w.Close();
            }
        }

        /// <summary>
        /// Whether a file is a preset file of this product.
        /// </summary>
        public bool IsXMLPresetFile(String fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }
            XmlTextReader r = new XmlTextReader(fileName);
            r.XmlResolver = null;
            try
            {
                r.MoveToContent();
                return r.Name == PRESET_TAG && r.GetAttribute("Product") == GetFileProductName();
            }
            catch (XmlException)
            {
                return false;
            }
            finally
            {
                r.Close();
            }
        }

        /// <summary>
        /// Reads a preset written by PresetToFile into a preset blob of this node.
        /// </summary>
        public byte[] PresetFromXml(XmlTextReader reader, out String presetName)
        {
            presetName = "";
            List<PresetEntry> entries = new List<PresetEntry>();
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (reader.Name == PRESET_TAG)
                {
                    presetName = reader.GetAttribute("Name") ?? "";
                }
                else if (reader.Name == ENTRY_TAG)
                {
                    PresetEntry entry = new PresetEntry();
                    entry.ObjAddress = Int32.Parse(reader.GetAttribute("ObjAddress"), CultureInfo.InvariantCulture);
                    entry.SVID = UInt16.Parse(reader.GetAttribute("SVID"), CultureInfo.InvariantCulture);
                    entry.DataType = (eSvValueTypes)Byte.Parse(reader.GetAttribute("Type"), CultureInfo.InvariantCulture);
                    entry.ObjName = reader.GetAttribute("Object");
                    entry.SVName = reader.GetAttribute("SV");
                    entry.RawValue = reader.GetAttribute("Raw") ?? "";
                    byte[] raw = HexToBytes(entry.RawValue);
                    RetrieveSVValueFromPresetBlob(raw, 0, 0xFFFF, entry.DataType, ref entry.Value);
                    entry.Length = (ushort)raw.Length;
                    entries.Add(entry);
                }
            }
            return PresetEntriesToPresetBlob(entries);
        }

        private static byte[] HexToBytes(string hex)
        {
            string[] parts = hex.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] bytes = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                bytes[i] = Byte.Parse(parts[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return bytes;
        }

        #endregion

        #region Preset value encoding

        /// <summary>
        /// A copy of length bytes from index on, in the other byte order when this machine is
        /// little-endian (device data is big-endian).
        /// </summary>
        public static byte[] SwapBytes(byte[] data, int index, int length)
        {
            byte[] copy = new byte[length];
            Buffer.BlockCopy(data, index, copy, 0, length);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(copy);
            }
            return copy;
        }

        /// <summary>
        /// The number of bytes a value of a data type takes: its width for numbers, and a
        /// two-byte length followed by the bytes for text (UTF-8) and blobs.
        /// </summary>
        public static int ValueLength(eSvValueTypes dataType, object value)
        {
            switch (dataType)
            {
                case eSvValueTypes.Null:
                    return 0;
                case eSvValueTypes.SV_DT_UINT8:
                case eSvValueTypes.Enumeration:
                case eSvValueTypes.VT_BOOL:
                    return 1;
                case eSvValueTypes.SV_DT_UINT16:
                    return 2;
                case eSvValueTypes.PARAM:
                    return 8;
                case eSvValueTypes.SV_DT_STRING:
                    return 2 + Encoding.UTF8.GetByteCount(value == null ? "" : value.ToString());
                case eSvValueTypes.SvTypeBlob:
                    return 2 + (value is byte[] ? ((byte[])value).Length : 0);
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Writes a state variable's value at index; returns the index after it.
        /// </summary>
        public static int CopySVDataToPresetBlob(byte[] blob, int index, StateVariable sv)
        {
            return CopySVDataToPresetBlob(blob, index, sv.DataType, sv.Value);
        }

        /// <summary>
        /// Writes a value of a data type at index, big-endian; returns the index after it.
        /// </summary>
        public static int CopySVDataToPresetBlob(byte[] blob, int index, eSvValueTypes dataType, object value)
        {
            byte[] bytes;
            switch (dataType)
            {
                case eSvValueTypes.Null:
                    return index;
                case eSvValueTypes.SV_DT_UINT8:
                case eSvValueTypes.Enumeration:
                    blob[index] = Convert.ToByte(value, CultureInfo.InvariantCulture);
                    return index + 1;
                case eSvValueTypes.VT_BOOL:
                    blob[index] = (byte)(Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? 1 : 0);
                    return index + 1;
                case eSvValueTypes.SV_DT_UINT16:
                    bytes = BitConverter.GetBytes(Convert.ToUInt16(value, CultureInfo.InvariantCulture));
                    break;
                case eSvValueTypes.SV_DT_INT:
                    bytes = BitConverter.GetBytes(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                    break;
                case eSvValueTypes.SV_DT_UNSIGNED:
                case eSvValueTypes.Bitmap:
                    bytes = BitConverter.GetBytes(Convert.ToUInt32(value, CultureInfo.InvariantCulture));
                    break;
                case eSvValueTypes.PARAM:
                    bytes = BitConverter.GetBytes(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case eSvValueTypes.SV_DT_STRING:
                case eSvValueTypes.SvTypeBlob:
                    byte[] data = dataType == eSvValueTypes.SvTypeBlob
                        ? (value as byte[] ?? new byte[0])
                        : Encoding.UTF8.GetBytes(value == null ? "" : value.ToString());
                    Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes((ushort)data.Length), 0, 2), 0, blob, index, 2);
                    Buffer.BlockCopy(data, 0, blob, index + 2, data.Length);
                    return index + 2 + data.Length;
                default:
                    bytes = BitConverter.GetBytes(Convert.ToSingle(value, CultureInfo.InvariantCulture));
                    break;
            }
            Buffer.BlockCopy(SwapBytes(bytes, 0, bytes.Length), 0, blob, index, bytes.Length);
            return index + bytes.Length;
        }

        /// <summary>
        /// Reads a state variable's value at index into it (without telling its listeners);
        /// returns the index after it.
        /// </summary>
        public static int RetrieveSVValueFromPresetBlob(byte[] blob, int index, int maxLength, StateVariable sv)
        {
            object value = null;
            int next = RetrieveSVValueFromPresetBlob(blob, index, maxLength, sv.DataType, ref value);
            if (value != null)
            {
                sv.Value = value;
            }
            return next;
        }

        /// <summary>
        /// Reads a value of a data type at index, as written by CopySVDataToPresetBlob; text and
        /// blobs longer than maxLength are cut. Returns the index after it, or the blob's end
        /// (leaving the value null) when the blob ends too soon.
        /// </summary>
        public static int RetrieveSVValueFromPresetBlob(byte[] blob, int index, int maxLength, eSvValueTypes dataType, ref object value)
        {
            int length = dataType == eSvValueTypes.SV_DT_STRING || dataType == eSvValueTypes.SvTypeBlob
                ? 2
                : ValueLength(dataType, null);
            if (index + length > blob.Length)
            {
                CodeSite.SendFmtMsg("Preset value of type {0} runs past the end at index {1}", dataType, index);
                return blob.Length;
            }
            switch (dataType)
            {
                case eSvValueTypes.Null:
                    value = null;
                    break;
                case eSvValueTypes.SV_DT_UINT8:
                case eSvValueTypes.Enumeration:
                    value = blob[index];
                    break;
                case eSvValueTypes.VT_BOOL:
                    value = blob[index] != 0;
                    break;
                case eSvValueTypes.SV_DT_UINT16:
                    value = BitConverter.ToUInt16(SwapBytes(blob, index, 2), 0);
                    break;
                case eSvValueTypes.SV_DT_INT:
                    value = BitConverter.ToInt32(SwapBytes(blob, index, 4), 0);
                    break;
                case eSvValueTypes.SV_DT_UNSIGNED:
                case eSvValueTypes.Bitmap:
                    value = BitConverter.ToUInt32(SwapBytes(blob, index, 4), 0);
                    break;
                case eSvValueTypes.PARAM:
                    value = BitConverter.ToDouble(SwapBytes(blob, index, 8), 0);
                    break;
                case eSvValueTypes.SV_DT_STRING:
                case eSvValueTypes.SvTypeBlob:
                    int dataLength = BitConverter.ToUInt16(SwapBytes(blob, index, 2), 0);
                    if (index + 2 + dataLength > blob.Length)
                    {
                        CodeSite.SendFmtMsg("Preset value of {0} bytes runs past the end at index {1}", dataLength, index);
                        return blob.Length;
                    }
                    int kept = Math.Min(dataLength, maxLength);
                    if (dataType == eSvValueTypes.SV_DT_STRING)
                    {
                        value = Encoding.UTF8.GetString(blob, index + 2, kept);
                    }
                    else
                    {
                        byte[] data = new byte[kept];
                        Buffer.BlockCopy(blob, index + 2, data, 0, kept);
                        value = data;
                    }
                    return index + 2 + dataLength;
                default:
                    value = BitConverter.ToSingle(SwapBytes(blob, index, 4), 0);
                    break;
            }
            return index + length;
        }

        /// <summary>
        /// Bytes as hex text, "0A 1B ...".
        /// </summary>
        public static string DumpHexValues(byte[] blob, int start, int length)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = start; i < start + length && i < blob.Length; i++)
            {
                if (sb.Length > 0)
                {
                    sb.Append(' ');
                }
                sb.Append(blob[i].ToString("X2", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        #endregion

        #region Venue files

        /// <summary>
        /// Writes the device: its class name, name and address, and the saved values of its
        /// objects (see Object.ToXml).
        /// </summary>
        public virtual void ToXml(XmlTextWriter w)
        {
            w.WriteStartElement("Device");
            w.WriteAttributeString("ClassName", ClassName);
            w.WriteAttributeString("Name", Name);
            w.WriteAttributeString("Address", Address.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("GroupPath", GroupPath);
            foreach (Object obj in NodeManager.Objects)
            {
                obj.ToXml(w);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Reads the saved values written by ToXml from the element the reader is on, each
        /// object's values into the object at its address; the reader is left on the element's
        /// end.
        /// </summary>
        public virtual void FromXml(XmlTextReader r)
        {
            if (r.ReadState == ReadState.Initial)
            {
                r.MoveToContent();
            }
            if (r.IsEmptyElement)
            {
                return;
            }
            int depth = r.Depth;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element && r.Depth == depth + 1 && r.Name == OBJECT_TAG)
                {
                    uint address;
                    if (UInt32.TryParse(r.GetAttribute("Address"), NumberStyles.Integer, CultureInfo.InvariantCulture, out address))
                    {
                        Object obj = NodeManager.Objects[address];
                        if (obj != null)
                        {
                            obj.FromXml(r);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
