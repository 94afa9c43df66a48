/*
 * Defines the actions a control can trigger, such as launching or closing panels, muting,
 * recalling presets or playing audio. SystemFunction is the base class; it stores every possible
 * parameter and also acts as the factory. Loading works by FromXml reading all attributes into the
 * calling instance's fields, ReadOldXmlArguments optionally filling a string argument list, and
 * CreateFunction then picking the concrete subclass, whose Create helpers prefer that list over
 * the fields. Saving goes back through ToXml and the WriteXmlAttributes overrides. Device
 * functions keep their address in step with the node collection and report connect and disconnect
 * through ConnectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;
using Utils = TELTANEX.VALRIBEX.Utils;
using ApplicationVars = TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication;
using Common = TELTANEX.VALRIBEX.Utils.TeltaNexCommon;
using FormProxy = TELTANEX.VALRIBEX.Storage.FormProxy;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    #region SystemFunction
    /// <summary>
    /// Base class for all other system function classes
    /// </summary>
    public class SystemFunction : IDisposable
    {
        #region class data

        /// <summary>
        /// Attribute names shared by WriteXmlAttributes and FromXml, so renaming one changes both
        /// what is written and what is read back.
        /// </summary>
        public static readonly string FUNCTION_TYPE_TAG = "FunctionType";
        public static readonly string DEVICE_ADDRESS_TAG = "DeviceAddress";
        public static readonly string PRESET_NUMBER_TAG = "PresetNumber";
        public static readonly string CHANNEL_NUMBER_TAG = "ChannelNumber";
        public static readonly string PANEL_ID_TAG = "PanelId";
        public static readonly string PANEL_NAME_TAG = "PanelName";
        public static readonly string AUDIO_FILE_TAG = "AudioFile";
        public static readonly string ON_OFF_TAG = "OnOff";
        /// <summary>
        /// The only text ParseOnOffFromString treats as on; any other value, including OFF_STR,
        /// null or a different letter case, reads as off.
        /// </summary>
        public static readonly string ON_STR = "On";
        public static readonly string OFF_STR = "Off";
        /// <summary>
        /// Joins the function description and the device text in DeviceSystemFunction.ToString,
        /// giving for example "&lt;description&gt; -&gt; Device 5 &lt;NOT FOUND&gt;".
        /// </summary>
        public static readonly string SEPARATOR_STR = " -> ";
        public static readonly string NOT_FOUND_STR = "<NOT FOUND>";
        /// <summary>
        /// Filter for the OpenFileDialog in CreatePlayAudioFunction, written as alternating
        /// description|pattern pairs, with several patterns in one pair separated by semicolons.
        /// </summary>
        private static readonly string MediaFileExtensions =
            "MP3 File (*.mp3)|*.mp3|" +
            "MIDI File (*.mid, *.rmi, *.midi)|*.mid;*.rmi;.midi|" +
            "Windows Audio (*.wav, *.snd, *.au, *.aiff, *.m3u)|*.wav;*.snd;*.au;*.aiff;*.m3u|" +
            "Windows Media (*.wma)|*.wma";

        /// <summary>
        /// Raised through ConnectionStatusChanged, with true when the device's node is added back
        /// and false when it is removed.
        /// </summary>
        public event ConnectionChangedDelegate ConnectionChanged;

        /// <summary>
        /// These protected fields double as parse buffers: FromXml fills them on the instance doing
        /// the loading, and the Create helpers read them to build the concrete function. _type is
        /// set only by subclass constructors, so a plain SystemFunction keeps the enum's default
        /// value.
        /// </summary>
        protected SystemFunctionType _type;
        protected ushort _presetNumber;
        protected ushort _deviceAddress;
        protected int _channelNumber;
        protected bool _isLocateOn;
        protected bool _isOnFunction = true;
        protected FormId _panelId;
        protected string _panelName;
        protected string _audioFileName;
        /// <summary>
        /// Static, so one host form is shared by every function instance; the panel functions
        /// return without doing anything while it is null.
        /// </summary>
        protected static IAdvancedHostForm _iAdvancedHostForm = null;
        /// <summary>
        /// String arguments from the older file layout, filled by ReadOldXmlArguments. When it
        /// holds enough entries for a function, the Create helpers use it instead of the fields.
        /// </summary>
        private List<string> _argumentList = new List<string>();

        #endregion

        public SystemFunction()
        {

        }

        public virtual void Dispose()
        { }


        #region properties

        // This is the host form - needed to perform some functions like opening a panel
        // Not sure this is the best way to do his but at the time it is needed it was not
        // registered as a service.  It should be registered by the time devices are being created
        // because that is the only way a user can add function to a control.
        public static IAdvancedHostForm AdvancedHostForm
        {
            set { _iAdvancedHostForm = value; }
            get { return _iAdvancedHostForm; }
        }

        public virtual SystemFunctionType Type
        {
            get
            {
                return _type;
            }
        }

        public bool IsOnFunction
        {
            get
            {
                return _isOnFunction;
            }
            set
            {
                _isOnFunction = value;
            }
        }

        /// <summary>
        /// Base rule: connected for every type except None. DeviceSystemFunction replaces this with
        /// a live lookup of its node.
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                if (Type == SystemFunctionType.None)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public List<string> ArgumentList
        {
            get
            {
                return _argumentList;
            }
            set
            {
                _argumentList = value;
            }
        }

        public ushort PresetNumber
        {
            get { return _presetNumber; }
            set { _presetNumber = value; }
        }

        public ushort DeviceAddress
        {
            get { return _deviceAddress; }
            set { _deviceAddress = value; }
        }

        public int ChannelNumber
        {
            get { return _channelNumber; }
            set { _channelNumber = value; }
        }

        public bool IsLocateOn
        {
            get { return _isLocateOn; }
            set { _isLocateOn = value; }
        }

        public FormId PanelId
        {
            get { return _panelId; }
            set { _panelId = value; }
        }

        public string PanelName
        {
            get { return _panelName; }
            set { _panelName = value; }
        }

        public string AudioFileName
        {
            get { return _audioFileName; }
            set { _audioFileName = value; }
        }

        /// <summary>
        /// True only for those functions that recall a preset in a node (panel)
        /// </summary>
        public virtual bool HasPresetNumber
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True only for function which must specify a particular device
        /// </summary>
        public virtual bool HasDeviceAddress
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True only for function which can work purely via device name
        /// </summary>
        public virtual bool HasLooseDeviceAddress
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// For functions which requiere a direct specification of a channel 
        /// in a device
        /// </summary>
        public virtual bool HasChannelNumber
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The base class returns false for this and the other Has flags. A subclass that uses the
        /// matching parameter overrides its flag to return true, as DeviceSystemFunction does for
        /// HasDeviceAddress.
        /// </summary>
        public virtual bool HasPanelId
        {
            get
            {
                return false;
            }
        }

        public virtual bool HasPanelName
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True only for functions which enable device to blink/flash a lamp
        /// </summary>
        public virtual bool HasLocate
        {
            get
            {
                return false;
            }
        }

        public virtual bool HasAudio
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// The base copy is a fresh plain SystemFunction that carries none of this instance's
        /// fields. Subclasses override it to rebuild themselves from their own parameters.
        /// </summary>
        public virtual SystemFunction Copy() // Give subclasses a chance
        {
            return new SystemFunction();
        }

        /// <summary>
        /// Maps a function-type name to a new concrete function, taking its parameters from this
        /// instance's fields and argument list, so those must be filled, usually by FromXml, before
        /// the call. The result is a different object from this one.
        /// </summary>
        public SystemFunction CreateFunction(string functionStr, TeltaNexControl parentCtrl)
        {
            SystemFunctionType funcType = SystemFunctionType.None;
            // If the conversion throws, funcType stays None and the switch turns it into a
            // NoFunction. The one exception is the name "ClosePanel", which is mapped to
            // CloseCurrentPanel.
            try
            {
                funcType = (SystemFunctionType)Utils.Safe.ToEnum(typeof(SystemFunctionType), functionStr);
            }
            catch
            {   // Think we need this to insure backward compatibility with old var files with names without closing an 's'
                if (functionStr == "ClosePanel")
                {
                    funcType = SystemFunctionType.CloseCurrentPanel;
                }
            }

            // Several branches go through Create helpers that check their parameters and return
            // null when the check fails, so a caller can get null here as well as a NoFunction.
            // Mute and unmute share one helper, and the three channel types share another; each
            // receives funcType to tell the cases apart.
            switch (funcType)
            {
                case SystemFunctionType.None:
                    return new NoFunction();
                case SystemFunctionType.CloseCurrentPanel:
                    return new CloseCurrentPanelFunction(parentCtrl);
                case SystemFunctionType.CloseCustomPanel:
                    return new CloseCustomPanelFunction(_panelId);
                case SystemFunctionType.CloseDevicePanel:
                    return new CloseDevicePanelFunction(_deviceAddress);
                case SystemFunctionType.CloseMasterPanel:
                    return new CloseMasterPanelFunction(_panelName);
                case SystemFunctionType.LaunchCustomPanel:
                    return CreateLaunchCustomPanelFunction();
                case SystemFunctionType.LaunchDevicePanel:
                    return CreateLaunchDevicePanelFunction();
                case SystemFunctionType.LaunchMasterPanel:
                    return new LaunchMasterPanelFunction(_panelName);
                case SystemFunctionType.CloseApp:
                    return new CloseAppFunction();
                case SystemFunctionType.ShutdownComputer:
                    return new ShutdownComputerFunction(false);
                case SystemFunctionType.SaveFile:
                    return new SaveFileFunction();
                case SystemFunctionType.Locate:
                    return CreateLocateFunction();
                case SystemFunctionType.MuteDevice:
                case SystemFunctionType.UnmuteDevice:
                    return CreateMuteDeviceFunction(funcType);
                case SystemFunctionType.MuteChannel:
                case SystemFunctionType.UnmuteChannel:
                case SystemFunctionType.SoloChannel:
                    return CreateMuteChannelFunction(funcType);
                case SystemFunctionType.SwitchUser:
                    return new SwitchUserFunction();
                case SystemFunctionType.Logout:
                    return new LogoutFunction();
                case SystemFunctionType.RecallDevicePreset:
                    return CreateRecallDevicePresetFunction(parentCtrl);
                case SystemFunctionType.RecallPanelPreset:
                    return CreateRecallPanelPresetFunction(parentCtrl);
                case SystemFunctionType.RecallVenuePreset:
                    return CreateRecallVenuePresetFunction();
                case SystemFunctionType.PlayAudio:
                    return CreatePlayAudioFunction();
                case SystemFunctionType.LaunchHealthPanel:
                    return new LaunchHealthPanelFunction();
                case SystemFunctionType.LaunchScheduler:
                    return new LaunchSchedulerFunction();
                case SystemFunctionType.LaunchEventLog:
                    return new LaunchEventLogFunction();
                default:
                    return new NoFunction();
            }
        }

        #region Create Functions
        /// <summary>
        /// With at least one argument, the first is taken as an instance ID and the panel ID is set
        /// to the uninitialized ID. Otherwise the stored _panelId is used with an empty instance
        /// ID. A null panel ID gives null.
        /// </summary>
        private LaunchCustomPanelFunction CreateLaunchCustomPanelFunction()
        {
            LaunchCustomPanelFunction func = null;
            FormId panelId = null;
            string instanceId = "";
            if (_argumentList.Count > 0)
            {
                instanceId = _argumentList[0];
                panelId = FormId.FromString(FormId.UNINITIALIZED_ID);
            }
            else
            {
                panelId = _panelId;
            }
            if (panelId != null)
            {
                func = new LaunchCustomPanelFunction(panelId, instanceId);
            }
            return func;
        }

        /// <summary>
        /// The address comes from the first argument when there is one, otherwise from the field.
        /// An address of 0, which is also what unparsable text gives, returns null.
        /// </summary>
        private LaunchDevicePanelFunction CreateLaunchDevicePanelFunction()
        {
            LaunchDevicePanelFunction func = null;
            ushort deviceAddress = 0;
            if (_argumentList.Count > 0)
            {
                deviceAddress = ParseUShortFromString(_argumentList[0]);
            }
            else
            {
                deviceAddress = _deviceAddress;
            }
            if (deviceAddress > 0)
            {
                func = new LaunchDevicePanelFunction(deviceAddress);
            }
            return func;
        }

        /// <summary>
        /// Needs two arguments, the address and the on/off text; with only one argument both values
        /// come from the fields instead. Example: the arguments "12" and "On" give a LocateFunction
        /// for address 12 switched on.
        /// </summary>
        private LocateFunction CreateLocateFunction()
        {
            LocateFunction func = null;
            ushort deviceAddress = 0;
            bool onOff = false;
            if (_argumentList.Count > 1)
            {
                deviceAddress = ParseUShortFromString(_argumentList[0]);
                onOff = ParseOnOffFromString(_argumentList[1]);
            }
            else
            {
                deviceAddress = _deviceAddress;
                onOff = _isLocateOn;
            }
            if (deviceAddress > 0)
            {
                func = new LocateFunction(deviceAddress, onOff);
            }
            return func;
        }

        /// <summary>
        /// Example: the arguments "3: Amp" and "7" give address 3 and channel 7, because
        /// ParseIntFromString keeps only the text before a colon. A zero address or channel gives
        /// null.
        /// </summary>
        private MuteChannelFunction CreateMuteChannelFunction(SystemFunctionType functionType)
        {
            MuteChannelFunction func = null;
            ushort deviceAddress = 0;
            int channelNumber = 0;
            if (_argumentList.Count > 1)
            {
                deviceAddress = ParseUShortFromString(_argumentList[0]);
                channelNumber = ParseIntFromString(_argumentList[1]);
            }
            else
            {
                deviceAddress = _deviceAddress;
                channelNumber = _channelNumber;
            }
            if (deviceAddress > 0 && channelNumber > 0)
            {
                func = new MuteChannelFunction(deviceAddress, channelNumber, functionType);
            }
            return func;
        }

        private MuteDeviceFunction CreateMuteDeviceFunction(SystemFunctionType functionType)
        {
            MuteDeviceFunction func = null;
            ushort deviceAddress = 0;
            if (_argumentList.Count > 0)
            {
                deviceAddress = ParseUShortFromString(_argumentList[0]);
            }
            else
            {
                deviceAddress = _deviceAddress;
            }
            if (deviceAddress > 0)
            {
                func = new MuteDeviceFunction(deviceAddress, functionType);
            }
            return func;
        }

        /// <summary>
        /// Both the address and the preset must be above zero, so preset 0 or unparsable address
        /// text gives null rather than a function.
        /// </summary>
        private RecallDevicePresetFunction CreateRecallDevicePresetFunction(TeltaNexControl parentCtrl)
        {
            RecallDevicePresetFunction func = null;
            ushort deviceAddress = 0;
            ushort presetNumber = 0;
            if (_argumentList.Count > 1)
            {
                deviceAddress = ParseUShortFromString(_argumentList[0]);
                presetNumber = ParseUShortFromString(_argumentList[1]);
            }
            else
            {
                deviceAddress = _deviceAddress;
                presetNumber = _presetNumber;
            }
            if (deviceAddress > 0 && presetNumber > 0)
            {
                func = new RecallDevicePresetFunction(deviceAddress, presetNumber, parentCtrl);
            }
            return func;
        }

        /// <summary>
        /// In the argument form the first entry is an instance ID, the panel ID starts
        /// uninitialized, and the preset is read with Utils.Safe.ToInt, falling back to 0. The
        /// preset must be positive before it is cast to ushort.
        /// </summary>
        private RecallPanelPresetFunction CreateRecallPanelPresetFunction(TeltaNexControl parentCtrl)
        {
            RecallPanelPresetFunction func = null;
            FormId id = null;
            int preset = 0;
            string instanceId = "";
            if (_argumentList.Count > 1)
            {
                instanceId = _argumentList[0];
                id = FormId.FromString(FormId.UNINITIALIZED_ID);
                preset = Utils.Safe.ToInt(_argumentList[1], 0);
            }
            else
            {
                id = _panelId;
                preset = _presetNumber;
            }
            if (id != null && preset > 0)
            {
                func = new RecallPanelPresetFunction(id, (ushort)preset, instanceId, parentCtrl);
            }
            return func;
        }

        /// <summary>
        /// A venue preset reuses the shared _presetNumber field when no argument is given.
        /// </summary>
        private RecallVenuePresetFunction CreateRecallVenuePresetFunction()
        {
            RecallVenuePresetFunction func = null;
            ushort venuePreset = 0;
            if (_argumentList.Count > 0)
            {
                venuePreset = ParseUShortFromString(_argumentList[0]);
            }
            else
            {
                venuePreset = _presetNumber;
            }
            if (venuePreset > 0)
            {
                func = new RecallVenuePresetFunction(venuePreset);
            }
            return func;
        }

        private PlayAudioFunction CreatePlayAudioFunction()
        {
            // A missing AudioFile attribute leaves the field null, so creating this function opens
            // a file dialog. Cancelling, or an empty choice, stores the text "<None>" as the file
            // name.
            string filename = _audioFileName;
            if (filename == null)
            {
                // if sound file is null, user hasn't configured file yet so prompt for file
                // This is for load time since via constructor they won't be null
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = MediaFileExtensions;
                ofd.Title = "Select Sound File";
                if (ofd.ShowDialog() == DialogResult.OK && ofd.FileName != string.Empty)
                {
                    filename = ofd.FileName;
                }
                else
                {
                    filename = "<None>";
                }
            }

            PlayAudioFunction func = new PlayAudioFunction(filename, true);
            return func;
        }
        #endregion

        /// <summary>
        /// Writes one SystemFunction element whose attributes come from WriteXmlAttributes.
        /// DeviceSystemFunction's override calls the base first, so FunctionType is written before
        /// DeviceAddress.
        /// </summary>
        public virtual void ToXml(XmlTextWriter w)
        {
            // Write any common data to file
            w.WriteStartElement("SystemFunction");

            WriteXmlAttributes(w);

            w.WriteEndElement();    // End SystemFunction
        }

        protected virtual void WriteXmlAttributes(XmlTextWriter w)
        {
            w.WriteAttributeString(FUNCTION_TYPE_TAG, _type.ToString());
        }

        /// <summary>
        /// Needs the reader on a SystemFunction element and otherwise returns null. Every attribute
        /// is read whether or not the function type uses it, and missing numbers fall back to 0;
        /// the channel number is read as a ushort and widened to int. The fields must be set before
        /// CreateFunction because its helpers read them.
        /// </summary>
        public SystemFunction FromXml(XmlTextReader r, TeltaNexControl parentCtrl)
        {
            // Do some preliminary checks before we load any data for 
            // this object.  Usually the location of the pointer depends
            // on the contr...class that it contained in
            if (r.Name != "SystemFunction")
            {
                return null;
            }
            _deviceAddress = Utils.Safe.ToUShort(r.GetAttribute(DEVICE_ADDRESS_TAG), 0);
            _presetNumber = Utils.Safe.ToUShort(r.GetAttribute(PRESET_NUMBER_TAG), 0);
            _channelNumber = Utils.Safe.ToUShort(r.GetAttribute(CHANNEL_NUMBER_TAG), 0);
            _isLocateOn = ParseOnOffFromString(r.GetAttribute(ON_OFF_TAG));
            _panelId = FormId.FromString(r.GetAttribute(PANEL_ID_TAG));
            _panelName = r.GetAttribute(PANEL_NAME_TAG);
            _audioFileName = r.GetAttribute(AUDIO_FILE_TAG);

            string functionStr = r.GetAttribute(FUNCTION_TYPE_TAG);
            SystemFunction func = CreateFunction(functionStr, parentCtrl);
            return func;
        }

        /// <summary>
        /// Needs the reader on a SystemFunctionArguments element and reads forward to its end tag,
        /// appending each Argument's text to _argumentList in file order. String and Int32
        /// arguments are both kept as text; other types are skipped. The list only affects
        /// functions this instance creates after it is filled.
        /// </summary>
        public void ReadOldXmlArguments(XmlTextReader r)
        {
            SystemFunction func = new NoFunction();
            if (r.Name != "SystemFunctionArguments")
            {
                return;
            }

            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    if (r.Name == "Argument")
                    {
                        string type = r.GetAttribute("Type");
                        // Moves onto the text node. A self-closing Argument element has no
                        // contents, so it gives an empty argument.
                        string argument = string.Empty;
                        if (!r.IsEmptyElement)
                        {
                            r.Read();   // Go to contents
                            argument = r.Value;
                        }
                        switch (type)
                        {
                            case "System.String":
                                _argumentList.Add(argument);
                                break;
                            case "System.Int32":
                                _argumentList.Add(argument);
                                break;
                            default:
                                break;
                        }
                    }
                    else if ((r.Name == "SystemFunctionArguments") && (r.IsEmptyElement))
                    {
                        break;
                    }
                }
                else if ((r.NodeType == XmlNodeType.EndElement) && (r.Name == "SystemFunctionArguments"))
                {
                    break;  // We've finished reading all the arguments for this function
                }
            }
        }

        #region String to value conversions
        /// <summary>
        /// Parses the text before the first colon, so "12: Mixer" gives 12. Null, empty or
        /// non-numeric text gives 0 instead of throwing.
        /// </summary>
        public static int ParseIntFromString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            else
            {
                string[] parts = str.Split(':');
                int result = 0;
                if ((parts.GetLength(0) > 0) && int.TryParse(parts[0].Trim(), out result))
                {
                    return result;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Goes through ParseIntFromString, so the same colon rule and 0 fallback apply before the
        /// cast to ushort.
        /// </summary>
        public static ushort ParseUShortFromString(string str)
        {
            int intVal = ParseIntFromString(str);
            return (ushort)intVal;
        }

        public static bool ParseOnOffFromString(string str)
        {
            if (!string.IsNullOrEmpty(str) && (str == ON_STR))
            {
                return true;
            }
            return false;
        }
        #endregion


        public virtual void Execute()
        {
        }

        public override string ToString()
        {
            return Common.GetEnumDescription(_type);
        }

        /// <summary>
        /// Greys or ungreys the triggering control according to IsAccessAllowed, then invalidates
        /// it so the new state is painted.
        /// </summary>
        public void CheckAccessControl(TeltaNexControl triggerCtrl)
        {
            if (IsAccessAllowed())
            {
                triggerCtrl.Greyed = false;
            }
            else
            {
                triggerCtrl.Greyed = true;
            }
            triggerCtrl.InvalidateEx();
        }

        /// <summary>
        /// Base functions are always allowed; DeviceSystemFunction restricts access per device.
        /// </summary>
        protected virtual bool IsAccessAllowed()
        {
            return true;
        }

        /// <summary>
        /// Raises ConnectionChanged only when it has subscribers, since invoking a null event would
        /// throw.
        /// </summary>
        protected void ConnectionStatusChanged(bool connected)
        {
            if (ConnectionChanged != null)
            {
                ConnectionChanged(connected);
            }
        }
    }
    #endregion

    #region Device Functions

    #region DeviceSystemFunction
    /// <summary>
    /// Base class for all functions which work on a particular device
    /// </summary>
    public class DeviceSystemFunction : SystemFunction
    {
        /// <summary>
        /// Subscribes to the node's address changes and to collection removal only when a node
        /// exists at this address at construction. If none exists, no handler is attached.
        /// </summary>
        public DeviceSystemFunction(ushort deviceAddress)
        {
            _deviceAddress = deviceAddress;
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(deviceAddress);
            if (node != null)
            {
                node.NodeAddressChanged += new Node.NodeAddressChangedHandler(node_NodeAddressChanged);
                NodeCollectionManager.Instance.NodeRemoving += new NodeEventDelegate(NodeCollectionManager_NodeRemoved);
            }
        }

        /// <summary>
        /// Looks the node up again by the current address, which node_NodeAddressChanged may have
        /// changed, and detaches all three handlers. Removing through a new delegate works because
        /// delegates compare equal by target and method, and removing a handler that was never
        /// attached does nothing.
        /// </summary>
        public override void Dispose()
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(_deviceAddress);
            if (node != null)
            {
                node.NodeAddressChanged -= new Node.NodeAddressChangedHandler(node_NodeAddressChanged);
            }
            NodeCollectionManager.Instance.NodeAdded -= new NodeEventDelegate(NodeCollectionManager_NodeAdded);
            NodeCollectionManager.Instance.NodeRemoving -= new NodeEventDelegate(NodeCollectionManager_NodeRemoved);
        }

        public override bool HasDeviceAddress
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Connected only while DevicePreset still has a node for the address and that node is not
        /// flagged as removed.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                Node node = Storage.Presets.DevicePreset.GetNode(_deviceAddress);
                if (node != null && !node.IsRemoved)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// Example: a function for address 5 with no node reads as the type description followed by
        /// " -&gt; Device 5 &lt;NOT FOUND&gt;".
        /// </summary>
        public override string ToString()
        {
            string returnStr = base.ToString();
            Node pNode = Storage.Presets.DevicePreset.GetNode(_deviceAddress);
            if (pNode != null)
            {
                returnStr += SEPARATOR_STR + Storage.Presets.DevicePreset.GetNodeString(pNode);
            }
            else
            {
                returnStr += SEPARATOR_STR + "Device " + _deviceAddress + " " + NOT_FOUND_STR;
            }
            return returnStr;
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            w.WriteAttributeString(DEVICE_ADDRESS_TAG, _deviceAddress.ToString());
        }

        /// <summary>
        /// Address 0 is always allowed; any other address needs AccessControlManager to grant
        /// access.
        /// </summary>
        protected override bool IsAccessAllowed()
        {            
            if (_deviceAddress > 0 && !AccessControlManager.HasAccess(_deviceAddress))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps the stored address following the node, so later lookups, Execute and saving use
        /// the new address.
        /// </summary>
        private void node_NodeAddressChanged(Node node)
        {
            _deviceAddress = node.Address;
        }

        /// <summary>
        /// Works with NodeCollectionManager_NodeRemoved to swap subscriptions. While the node is
        /// present the function listens for its removal; after removal it listens only for a node
        /// with the same address to be added, and then it reattaches and reports connected.
        /// </summary>
        protected virtual void NodeCollectionManager_NodeAdded(Node node)
        {
            if (_deviceAddress == node.Address)
            {
                NodeCollectionManager.Instance.NodeAdded -= NodeCollectionManager_NodeAdded;
                node.NodeAddressChanged += new Node.NodeAddressChangedHandler(node_NodeAddressChanged);
                NodeCollectionManager.Instance.NodeRemoving += new NodeEventDelegate(NodeCollectionManager_NodeRemoved);
                ConnectionStatusChanged(true);
            }
        }

        /// <summary>
        /// Compares addresses because the event fires for every node in the collection. Only a
        /// matching node makes the function detach its address handler, switch to waiting on
        /// NodeAdded and report disconnected.
        /// </summary>
        protected virtual void NodeCollectionManager_NodeRemoved(Node node)
        {
            if (_deviceAddress == node.Address)
            {
                node.NodeAddressChanged -= new Node.NodeAddressChangedHandler(node_NodeAddressChanged);
                NodeCollectionManager.Instance.NodeRemoving -= NodeCollectionManager_NodeRemoved;
                NodeCollectionManager.Instance.NodeAdded += new NodeEventDelegate(NodeCollectionManager_NodeAdded);
                ConnectionStatusChanged(false);
            }
        }
    }
    #endregion

    #region LaunchDevicePanelFunction
    /// <summary>
    /// Allows a launch device panel function to be attached to a control
    /// </summary>
    public class LaunchDevicePanelFunction : DeviceSystemFunction
    {
        public LaunchDevicePanelFunction(ushort deviceAddress)
            : base(deviceAddress)
        {
            // Each concrete subclass sets _type in its constructor; ToString, WriteXmlAttributes
            // and IsConnected all read it.
            _type = SystemFunctionType.LaunchDevicePanel;
        }

        /// <summary>
        /// Copies only the device address; the new instance subscribes to node events on its own in
        /// the base constructor.
        /// </summary>
        public override SystemFunction Copy()
        {
            return new LaunchDevicePanelFunction(_deviceAddress);
        }

        /// <summary>
        /// Also true for CloseDevicePanelFunction: both of these work from the device alone.
        /// </summary>
        public override bool HasLooseDeviceAddress
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Does nothing without a host form. A node that exists, is not busy and passes the host's
        /// pre-launch check gets a panel from its FormFactory, built in the application's device
        /// display mode and shown through IDisplayPanel, with a wait cursor around it when feedback
        /// is available. A missing node or a refused launch is only logged.
        /// </summary>
        public override void Execute()
        {
            if (_iAdvancedHostForm == null)
            {
                return;
            }

            Node node = Storage.Presets.DevicePreset.GetNode(_deviceAddress);

            if (node != null)
            {
                if (!node.Busy && _iAdvancedHostForm.PreFormLaunchAccessCheck(node))
                {
                    if (ApplicationVars.ApplicationFeedback != null)
                    {
                        ApplicationVars.ApplicationFeedback.SetWaitCursor();
                    }

                    FormTypes formType = ApplicationVars.DeviceFormDisplayMode;
                    // CloseDevicePanelFunction builds the same FormId (address, 0, 0), so it can
                    // close what this opens.
                    FormProxy fp = node.FormFactory(new FormId(node.Address, (byte)0, 0), formType);

                    ApplicationVars.IDisplayPanel.DisplayPanel(fp);

                    if (ApplicationVars.ApplicationFeedback != null)
                    {
                        ApplicationVars.ApplicationFeedback.RestoreCursor();
                    }

                }

                else
                {
                    // Reached when the node is busy or the host's pre-launch check refused the
                    // launch; both cases log the busy message.
                    TeltaNexEventLog.TeltaNexLog.Log(0, TeltaNexEventLog.logType.LogOnce, TeltaNexEventLog.logCategory.HardwareNetwork,
                                     TeltaNexEventLog.logPriority.Medium, DateTime.Now, "Launch Panel Error",
                                     "Device at address " + _deviceAddress + " is busy. ");
                }
            }

            else
            {
                TeltaNexEventLog.TeltaNexLog.Log(0, TeltaNexEventLog.logType.LogOnce, TeltaNexEventLog.logCategory.HardwareNetwork,
                                 TeltaNexEventLog.logPriority.Medium, DateTime.Now, "Launch Panel Error",
                                 "Unable to find device at address " + _deviceAddress + ". ");
            }
        }
    }



    #endregion

    #region CloseDevicePanelFunction
    /// <summary>
    /// Allows a close device panel function to be attached to a control
    /// </summary>
    public class CloseDevicePanelFunction : DeviceSystemFunction
    {
        public CloseDevicePanelFunction(ushort deviceAddress)
            : base(deviceAddress)
        {
            _type = SystemFunctionType.CloseDevicePanel;
        }

        public override SystemFunction Copy()
        {
            return new CloseDevicePanelFunction(_deviceAddress);
        }

        public override bool HasLooseDeviceAddress
        {
            get
            {
                return true;
            }
        }

        public override void Execute()
        {
            if (_iAdvancedHostForm == null)
            {
                return;
            }

            // Same FormId shape that LaunchDevicePanelFunction uses, so the panel it opened for
            // this address is the one closed.
            FormId panelId = new FormId(_deviceAddress, (byte)0, 0);
            _iAdvancedHostForm.CloseForm(panelId, false, false);
        }
    }
    #endregion
    #endregion
}
