/*
 * Adapts a generic networked device node to one product class. It builds the device's objects and
 * state variables by streaming a product-definition XML, or by cloning an already-built device of
 * the same class, and it sends device state out in size-limited packets. It encodes presets as a
 * byte blob (a two-byte class ID header, then object-address, SV-ID, data-type and value entries)
 * and decodes them again. It tracks which sensor SVs have clients and resubscribes to them after a
 * reconnect. Two UI timers drive the rest: one flags whether live values still match the last
 * recalled preset, and one sends SV attribute requests to the device in batches.
 */
#region using...
using System;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Raize.CodeSiteLogging;

using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

using CrownControlLibrary;

using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace GalveVio
{
    public class BradeLin : CrownBaseNode
    {
        #region members...
        /// <summary>
        /// File name of the product-definition XML, relative to AssemblyPath. VirtualDeviceFactory
        /// reads it from disk only when it is non-empty and the file exists.
        /// </summary>
        protected string xmlName = "";

        protected const ushort SubscriptionRate = 50;  // Used to define rate of Subscription

        /// <summary>
        /// Fires CompareToPresetCompareSvs, which reads PresetCompareList. InitializeNodeManager
        /// keeps it disabled until that list has been built.
        /// </summary>
        protected System.Windows.Forms.Timer PresetValidTimer;
        protected System.Windows.Forms.Timer AttributesTimer;          // used to read attributes
        
        /// <summary>
        /// Snapshot of every preset-included SV value per object, with values from the last
        /// recalled preset laid over it. Null until CreatePresetCompareSvs runs and again after
        /// UnInitializeNodeManager.
        /// </summary>
        private List<CompareObj> PresetCompareList;

        public Form ProductForm = null;
        protected ushort classId = 0;
        /// <summary>
        /// Definition source read by AddStateVariablesToVirtualDevice, which closes it when done.
        /// VirtualDeviceFactory replaces it with a file stream when a newer definition file is on
        /// disk.
        /// </summary>
        protected Stream xmlStream = null;

        /// <summary>
        /// VirtualDeviceFactory reads the XML file from disk only when the file's last access time
        /// is later than this value.
        /// </summary>
        protected DateTime assemblyTime;

        /// <summary>
        /// Keys of the sensor SVs that currently have at least one client, each packed as (object
        /// address &lt;&lt; 8) + SV ID. ReSubscribe replays these keys after a reconnect.
        /// </summary>
        private ArrayList subscribeList = new ArrayList();
        /// <summary>
        /// Index into VirtualDevices used by attribute batching and by send-all. Preset blob code
        /// and GetObject always use index 0.
        /// </summary>
        public byte DeviceVD = 0;

        /// <summary>
        /// Lazily filled caches behind the PresetNameIDs and PresetDataIDs properties.
        /// </summary>
        private ushort[] presetNameIDs = null;
        private ushort[] presetDataIDs = null;

        public ushort factoryResetExceptNetworkID;

        /// <summary>
        /// Shared across every instance and guarded by syncObject. VirtualDeviceFactory clones any
        /// device in it whose ClassID matches classId, instead of parsing XML again.
        /// </summary>
        public static List<VirtualDevice> vdList = new List<VirtualDevice>();
        public static object syncObject = new object();
        #endregion

        #region Constructors...
        /// <summary>
        /// Both constructors pass everything to the base node. All setup of managers and timers
        /// happens later, in InitializeNodeManager.
        /// </summary>
        public BradeLin(ushort address, bool online, IQMessaging msg)
            : base(address, online, msg)
        {
        }

        public BradeLin(ushort address, bool online, IQMessaging msg, XmlTextReader r)
            : base(address, online, msg, r)
        {
        }
        #endregion

        #region node manager & sv maintenance...
        /// <summary>
        /// Order matters here. The preset object is located before the base call. The preset-valid
        /// timer stays off while the venue table, the grouping wizard and the compare snapshot are
        /// built, and it is enabled only afterwards. Handlers are removed before they are added, so
        /// calling this again does not double-subscribe the timer ticks.
        /// </summary>
        public override void InitializeNodeManager(bool online)
        {
            // find presets
            foreach (CrownBaseObj anObj in NodeManager.Objects.Collection)
            {
                // Case-insensitive match; the first object named presets becomes PresetObj.
                if (String.Compare(anObj.Name, "presets", true) == 0)
                {
                    PresetObj = anObj;
                    break;
                }
            }

            base.InitializeNodeManager(online);  // NOTE - one of the things this does is add the node manager to the Node!!!

            if (PresetObj != null)
            {
                // LastPreset is cast to byte below, so its value must be a byte-typed boxed value.
                CrownBaseSV sv = (CrownBaseSV)PresetObj.StateVariables[GetLastPresetSVID()];
                if (sv != null)
                {
                    if (sv.Value != null)
                    {
                        if ((byte)sv.Value == 0)  // if LastPreset==0, set to 1 else you are stuffing the PresetValid value!
                        {
                            CodeSite.SendFmtMsg("Node={0} LastPreset=0", Address);
                            // A LastPreset of 0 is forced to 1. Preset numbers are 1-based
                            // throughout: PresetNameID(n) reads index n - 1.
                            sv.Value = 1;
                        }
                        sv.SVSerializable = true;               // need to save preset valid to application file (save/restore)
                        sv.SVFlags = SVFLAGS.None;
                        sv.DeveloperIsWritable = true;
                        sv.SvAttached -= new SvAttachHandler(sv_SvAttached);   // subscriptions in Diffsv only so don't set this			                    
                        sv.SvDetached -= new SvAttachHandler(sv_SvDetached);
                    }
                }
            }
            // The timers are created only once. Later calls just rewire and re-enable them.
            if (PresetValidTimer == null)
            {
                PresetValidTimer = new Timer();
                PresetValidTimer.Interval = 2000;  // set for 2 secs to start, but will get updated with node polling rate.
            }
            PresetValidTimer.Tick -= new EventHandler(PresetValidTimer_Tick);
            PresetValidTimer.Tick += new EventHandler(PresetValidTimer_Tick);
            PresetValidTimer.Enabled = false; // needed here to stop the timer from firing at some point and finding the comparesvs null
			InitializeVenueTable();
            InitializeGroupingWizard(); // must be after venue table initialization
            // Must come after InitializeVenueTable. It reads the preset SVs and the LastPreset
            // value normalised above.
            CreatePresetCompareSvs();
            PresetValidTimer.Enabled = true;

            SetAllMetersToMinValue();       

            // attributes timer
            if (this.AttributesTimer == null)
            {
                // Ticks do nothing until SendGetSVAttributes or SendSetSVAttributes sets up
                // AttrIndex and ObjectCount.
                this.AttributesTimer = new System.Windows.Forms.Timer();
                this.AttributesTimer.Interval = 1000; // set for 1 sec to start, but will get updated with node polling rate.
            }
            this.AttributesTimer.Tick -= new System.EventHandler(AttributesTimer_Tick);
            this.AttributesTimer.Tick += new System.EventHandler(AttributesTimer_Tick); 
            this.AttributesTimer.Enabled = true;

            // need svAttach notification for HP PX and H1-H8 as the filters are designed to have subscriptions on
            if (ClassID == (ushort)ProductClasses.eTeltaNexPX || ClassID == (ushort)ProductClasses.eTeltaNexPX2 ||
                ClassID == (ushort)ProductClasses.eTeltaNexPXB || ClassID == (ushort)ProductClasses.eTeltaNexPXB2 ||
                ClassID == (ushort)ProductClasses.eTeltaNexPXM || ClassID == (ushort)ProductClasses.eTeltaNexPXM2 ||
                ClassID == (ushort)ProductClasses.eCrownH1 ||
                ClassID == (ushort)ProductClasses.eCrownHETeleGKit100)
            {
                // Channels 1 and 2 of the central filter panel listen for frequency and method
                // changes. sv_SvFilterTypeChanged then toggles whether the DisplayHz SV is
                // read-only. GetObject returns the object at the address built from panel, class
                // and channel.
                Object aObj = GetObject((byte)PANELID.eCENTRAL, (byte)PANELID_CENTRAL.eFILTER, 1);
                aObj.StateVariables[(ushort)(SVIDS.eFrequency)].SvChanged += new SvChangeHandler(sv_SvFilterTypeChanged);
                aObj.StateVariables[(ushort)(SVIDS.eMethod)].SvChanged += new SvChangeHandler(sv_SvFilterTypeChanged);
                aObj = GetObject((byte)PANELID.eCENTRAL, (byte)PANELID_CENTRAL.eFILTER, 2);
                aObj.StateVariables[(ushort)(SVIDS.eFrequency)].SvChanged += new SvChangeHandler(sv_SvFilterTypeChanged);
                aObj.StateVariables[(ushort)(SVIDS.eMethod)].SvChanged += new SvChangeHandler(sv_SvFilterTypeChanged);
            }
        
        }

        /// <summary>
        /// Tears down after the base: it stops both timers, unhooks their handlers and drops the
        /// compare snapshot.
        /// </summary>
        public override void UnInitializeNodeManager()
        {
            base.UnInitializeNodeManager();
            this.PresetValidTimer.Enabled = false;
            this.PresetValidTimer.Tick -= new System.EventHandler(this.PresetValidTimer_Tick);
            this.AttributesTimer.Enabled = false;
            this.AttributesTimer.Tick -= new System.EventHandler(this.AttributesTimer_Tick);

            PresetCompareList = null;
        }

        /// <summary>
        /// Registers the SV in the channel table at slot ix under the given channel and SV types.
        /// It is wrapped as a ChannelSV using the SV's own name and eLinkMode.LinkNotFake.
        /// </summary>
        protected void AddChannelSV(byte ix, StateVariable sv, eChannelType cType, eChannelSvType cSVType)
        {
            NodeManager.ChannelTable.SetChannelSV(ix, cType, cSVType,
                                 new ChannelSV(sv.Name,
                                                 sv,
                                                 eLinkMode.LinkNotFake));
        }
        #endregion

        #region GroupingWizard

        /// <summary>
        /// Hook for subclasses. InitializeNodeManager calls it after the venue table exists.
        /// </summary>
        protected virtual void InitializeGroupingWizard()
        {

        }

        #endregion

        #region venue table...
        /// <summary>
        /// Fills an empty venue-action table with one LocalRecall action per preset. Action numbers
        /// start at 1, so the name SV at position i becomes action i + 1. It also hooks each name
        /// SV so that renames reach the table.
        /// </summary>
        private void InitializeVenueTable()
        {
            if (NodeManager.PossibleVenueActions.Count == 0)  // field definition does create an empty table - should be replaced with one
            // containing rows as defined in the XML of the product definition.
            {
                // When there are no preset name IDs, the table stays empty.
                ushort[] names = GetPresetNameIDs();
                if (names != null)
                {
                    for (int i = 0; i < names.Length; i++)
                    {
                        string name = (String)PresetObj.StateVariables[names[i]].GetUnitString(eSvUnits.None);
                        TELTANEX.VALRIBEX.Storage.Action a = new TELTANEX.VALRIBEX.Storage.Action(name,
                                                                  (ushort)(i + 1), 0x00,
                                                                  eAction.LocalRecall);
                        NodeManager.PossibleVenueActions.Add(a);
                        // The handler fires on app notifications and rewrites the matching
                        // action's recall name.
                        PresetObj.StateVariables[names[i]].SvChanged += new SvChangeHandler(PresetNameSvChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to app notifications for SVs that are preset-name SVs.
        /// </summary>
        protected void PresetNameSvChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
            if (type == eSvChangeType.AppNotification)
            {
                if (IsPresetNameSV((CrownSV)sv))
                {
                    // Maps the SV ID to its 1-based position in PresetNameIDs. For example, with
                    // IDs {10, 11, 12}, ID 11 gives 2. That number is used directly as the index
                    // into PossibleVenueActions.
                    ushort PresetNr = PresetNameIDToPresetNr(sv.ID);
                    String NewName = (String)sv.GetUnitString(eSvUnits.None);
                    NodeManager.PossibleVenueActions[PresetNr].sLocalRecall = NewName;
                }
            }
        }
        #endregion

        #region SVSubscription maintenance...
        /// <summary>
        /// Subscribes on the device only when the first client attaches (count == 1). Later
        /// attaches reuse that subscription.
        /// </summary>
        protected void sv_SvAttached(object Sender, StateVariable sv, int count)  // count is number of clients attached
        {
            if (count == 1)  // first attach
            {
                SUBSCRIBE_DATA[] sDataList = new SUBSCRIBE_DATA[1];
                sDataList[0] = new SUBSCRIBE_DATA();
                // Subscriber and subscribee both use the SV's own ID. The subscriber address is
                // this host's messaging address, and the target is this node plus the SV's parent
                // object address.
                sDataList[0].SubscriberAddr = new IQNetAddress(((IQMessaging)Messaging).MyAddress);
                sDataList[0].SubscriberID = sv.ID;
                sDataList[0].SubscribeeID = sv.ID;
                sDataList[0].Rate = SubscriptionRate; 

                Object temp = ((Object)sv.Parent);
                Messaging.SendMultiSvSubscribe(sDataList, new IQNetAddress(Address, temp.Address));
                // Packs object address and SV ID into one key. An ID of 256 or more carries into
                // the address part; ReSubscribe undoes that carry.
                uint comboID = (uint)((temp.Address << 8) + sv.ID);
                subscribeList.Add(comboID);
            }
        }

        /// <summary>
        /// Unsubscribes on the device only when the last client detaches (count == 0), and forgets
        /// the packed key.
        /// </summary>
        protected void sv_SvDetached(object Sender, StateVariable sv, int count)
        {   // once we are on diffsv (which is default) we should never detach
            if (count == 0)
            {
                // Both entries carry the same SV ID, as in sv_SvAttached, where subscriber and
                // subscribee IDs are equal.
                ushort[] svs = new ushort[2];
                svs[0] = sv.ID;
                svs[1] = sv.ID;

                Object temp = ((Object)sv.Parent);
                Messaging.SendMultiSvUnSubscribe(new IQNetAddress(((IQMessaging)Messaging).MyAddress), svs, new IQNetAddress(Address, temp.Address));

                uint comboID = (uint)((temp.Address << 8) + sv.ID);
                subscribeList.Remove(comboID);
            }
        }

        /// <summary>
        /// Replays a subscribe message for each packed key recorded by sv_SvAttached.
        /// </summary>
        protected override void ReSubscribe() // will be called when connection is completed - we use it to re-subcribe to svs we think others have subscribed to
        {
            if (subscribeList.Count > 0)
            {
                for (int i = 0; i < subscribeList.Count; i++)
                {
                    // Unpacks the key as low byte = SV ID, remaining bits = object address.
                    // Example: address 0x010203 with ID 0x105 packs to 0x01020405. That unpacks to
                    // address 0x010204 and ID 0x05.
                    uint combinedAddress = (uint)subscribeList[i];

                    ushort svID = (ushort)(combinedAddress & 0xFF);
                    combinedAddress >>= 8;
                    CrownBaseObj tempObj = (CrownBaseObj)VirtualDevices[0].Objects[combinedAddress];
                    // When the unpacked address finds no object, the key is treated as carried:
                    // one is taken off the address and 256 added to the ID. The example above then
                    // gives back 0x010203 and 0x105.
                    if (tempObj == null)  // we could have a dynamic object that has been created but not yet built by node event data
                    {
                        combinedAddress -= 1;
                        svID += 256;
                        tempObj = (CrownBaseObj)VirtualDevices[0].Objects[combinedAddress];
                    }

                    // Built the same way as in sv_SvAttached: same ID for subscriber and
                    // subscribee, at SubscriptionRate.
                    SUBSCRIBE_DATA[] sDataList = new SUBSCRIBE_DATA[1];
                    sDataList[0] = new SUBSCRIBE_DATA();
                    sDataList[0].SubscriberAddr = new IQNetAddress(((IQMessaging)Messaging).MyAddress);
                    sDataList[0].SubscriberID = svID;
                    sDataList[0].SubscribeeID = svID;
                    sDataList[0].Rate = SubscriptionRate;

                    // If neither address resolves to an object, the key is only logged; no
                    // subscribe is sent for it.
                    if (tempObj == null)
                        CodeSite.SendFmtMsg("SendMultiSVSubscribe(RS) obj={0} sv={1}", combinedAddress, svID);
                    else
                    {
                        CodeSite.SendFmtMsg("SendMultiSVSubscribe(RS) obj={0} sv={1}", tempObj.Name, tempObj.StateVariables[svID].Name);
                        ((IQMessaging)Messaging).SendMultiSvSubscribe(sDataList,
                                        new IQNetAddress(Address, tempObj.Address));
                    }
                }
            }

        }
        #endregion

        #region object creation...
        /// <summary>
        /// Builds one object from an Object element's ClassID, Address and Name attributes, and
        /// adds it to vd. Subclasses can supply the concrete type through CreateCrownObject.
        /// </summary>
        private CrownBaseObj CreateObjectFromXML(VirtualDevice vd, XmlReader reader)
        {
            ushort aClassID = Convert.ToUInt16(reader.GetAttribute("ClassID"));
            uint address = Convert.ToUInt32(reader.GetAttribute("Address"));
            CrownBaseObj obj = CreateCrownObject(aClassID, address, null);
            obj.Parent = vd;
            obj.Name = reader.GetAttribute("Name"); 
            vd.Objects.Add(obj);

            return obj;
        }

        /// <summary>
        /// Builds one SV from a StateVar element. Boolean and numeric attributes are always
        /// converted. Optional ones (Min, Max, Default, NoS, ZerodBfs, DRADETIA, Clair, UnitType)
        /// are applied only when present and non-empty.
        /// </summary>
        private CrownSV CreateSVFromXML(CrownBaseObj obj, XmlReader reader)
        {
            CrownSV sv = new CrownSV(Convert.ToUInt16(reader.GetAttribute("ClassID")), obj);

            try
            {
                // Any conversion failure in this block is logged by the catch. The SV is then
                // neither hooked nor added to obj, but it is still returned, so later Enum
                // children still attach to it.
                sv.ID = Convert.ToUInt16(reader.GetAttribute("ID"));
                sv.Name = reader.GetAttribute("Name");
                sv.CrowndBType = Convert.ToBoolean(reader.GetAttribute("CrowndB"));

                byte dt = Convert.ToByte(reader.GetAttribute("DataType"));
                sv.SVDataType = dt;
                sv.SVFlags = (SVFLAGS)Convert.ToUInt16(reader.GetAttribute("Flags"));

                if (!String.IsNullOrEmpty(reader.GetAttribute("Min")))
                {
                    sv.MinString = reader.GetAttribute("Min");
                }
                if (!String.IsNullOrEmpty(reader.GetAttribute("Max")))
                {
                    sv.MaxString = reader.GetAttribute("Max");
                }
                if (sv.DataType != eSvValueTypes.SvTypeBlob && !String.IsNullOrEmpty(reader.GetAttribute("Default")))  // accomodate absent default for blobs
                {
                    sv.DefaultValString = reader.GetAttribute("Default");
                }
                sv.StepSizeString = reader.GetAttribute("StepSize");
                sv.IncludeInPreset = Convert.ToBoolean(reader.GetAttribute("Pre"));
                sv.DevParam = Convert.ToBoolean(reader.GetAttribute("Dev"));
                sv.Momentary = Convert.ToBoolean(reader.GetAttribute("Mom"));
                sv.ReadOnly = Convert.ToBoolean(reader.GetAttribute("RO"));
                if (!String.IsNullOrEmpty(reader.GetAttribute("NoS")))
                {
                    // NoS means not serialized, so its boolean is inverted. When the attribute is
                    // absent, SVSerializable keeps its constructor value.
                    sv.SVSerializable = !(Convert.ToBoolean(reader.GetAttribute("NoS")));
                }
                if (!String.IsNullOrEmpty(reader.GetAttribute("ZerodBfs")))
                {
                    sv.ZerodBfsString = reader.GetAttribute("ZerodBfs");
                }
                if (!String.IsNullOrEmpty(reader.GetAttribute("DRADETIA")))
                {
                     sv.DRADETIAParam = Convert.ToBoolean(reader.GetAttribute("DRADETIA"));
                }
                if (!String.IsNullOrEmpty(reader.GetAttribute("Clair")))
                {
                    sv.ClairParam = Convert.ToBoolean(reader.GetAttribute("Clair")); 
                }

                // A unit type already set by the SV's class wins. A differing XML value is only
                // logged; a matching one is ignored.
                if (!String.IsNullOrEmpty(reader.GetAttribute("UnitType")))
                {
                    String stateVariableString = reader.GetAttribute("UnitType");
                    if (sv.UnitType != eSvUnits.None)
                    {
                        if (String.Compare(stateVariableString, sv.UnitType.ToString(), true) != 0)
                        {
                            CodeSite.SendFmtMsg("{0} {1} Trying to set UnitType={2} when it is already set to {3}",
                                                                obj.Name, sv.Name, stateVariableString, sv.UnitType.ToString());
                        }
                    }
                    else
                    {
                        sv.UnitTypeString = reader.GetAttribute("UnitType");
                    }
                }

                // Called here and again when the StateVar element ends, so a second check runs
                // after any Enum children have been added.
                sv.LastCheck();

                // Only sensor SVs get attach/detach handlers, so only they are ever tracked in
                // subscribeList.
                if (sv.IsSensor)
                {
                    sv.SvAttached += new SvAttachHandler(sv_SvAttached);
                    sv.SvDetached += new SvAttachHandler(sv_SvDetached);
                    // we expect to be called immediately if anyone has already subscribed and for every attach/detach after that
                }
                // Saves the class unit values. CloneNodeManager calls RestoreClassUnitValues on
                // the source SV before it copies it.
                sv.SaveClassUnitValues();
                obj.StateVariables.Add(sv);
            }
            catch (Exception e)
            {
                // Logs the SV and object names and then carries on, so one bad StateVar does not
                // abort the whole definition.
                CodeSite.SendException(String.Format("Exception adding SV:{0} to Object:{1}", sv.Name, obj.Name), e);
            }
            return sv;
        }

        /// <summary>
        /// Streams xmlStream once, in document order. An Object element becomes currentObject, and
        /// the StateVar elements that follow belong to it. Enums/Enum elements belong to the latest
        /// StateVar. An element appearing before its parent would hit a null current object or SV.
        /// </summary>
        private void AddStateVariablesToVirtualDevice(VirtualDevice vd)
        {
            CrownBaseObj currentObject = null;
            CrownSV currentSV = null;

            // The reader and the underlying stream are both closed once the end of the document is
            // reached.
            XmlTextReader reader = new XmlTextReader(xmlStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName == "StateVar")
                    {
                        switch (reader.LocalName)
                        {
                            case "StateVar":
                                // On a StateVar end tag, re-runs LastCheck so it sees the enum
                                // list that is now complete.
                                currentSV.LastCheck();
                                break;
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        // The Objects wrapper element needs no action.
                        case "Objects":
                            break;
                        case "Object":
                            currentObject = CreateObjectFromXML(vd, reader);
                            break;
                        case "StateVar":
                            currentSV = CreateSVFromXML(currentObject, reader);
                            break;
                        case "Enums":
                            // Starts a fresh enum list; each following Enum element appends one
                            // entry.
                            currentSV.EnumValues = new ArrayList();
                            break;
                        case "Enum":
                            {
                                // ReadString takes the element's text. It passes through
                                // FixupFloatString before being stored as an enum value string.
                                String val = CrownUtils.FixupFloatString(reader.ReadString());
                                currentSV.EnumValues.Add(val);
                            }
                            break;
                    }
                }
            }
            reader.Close();
            xmlStream.Close();
        }

        /// <summary>
        /// Does not create an SV; it returns the one already built from the definition, looked up
        /// by Index on the given object. ClassID is not used.
        /// </summary>
        public override StateVariable StateVariableFactory(ushort ClassID,
                                                           ushort Index,
                                                           Object anObj)
        {
            return anObj.StateVariables[Index];
        }

        /// <summary>
        /// Factory hook used by both XML loading and cloning. The base version creates a plain
        /// CrownBaseObj.
        /// </summary>
        public virtual CrownBaseObj CreateCrownObject(ushort classid, uint address, object parent)
        {
            return new CrownBaseObj(classid, address, parent);
        }

        /// <summary>
        /// Looks up the object on virtual device 0 by the address CrownUtils builds from panel,
        /// class and channel. Returns null when device 0 is null or holds no such address.
        /// </summary>
        public CrownBaseObj GetObject(byte panelId, byte classId, byte ch)
        {
            uint key = CrownUtils.MakeObjectAddress(panelId, classId, ch);
            if (VirtualDevices[0] != null)
            {
                return (CrownBaseObj)VirtualDevices[0].Objects[key];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Like StateVariableFactory, this returns the existing object at Address on the chosen
        /// virtual device instead of constructing one.
        /// </summary>
        public override Object ObjectFactory(ushort ClassID,
                                             uint Address,
                                             byte vdIndex)
        {
            return VirtualDevices[vdIndex].Objects[Address];
        }

        #endregion

        #region virtual device and there object creation...
        /// <summary>
        /// Copies an existing manager's objects (in address order) and their SVs (in ID order) into
        /// a new manager of this node's class. Sensor SVs get fresh attach/detach handlers bound to
        /// this node.
        /// </summary>
        private BradeLinManager CloneNodeManager(BradeLinManager nm)
        {
            BradeLinManager newNodeMgr = new BradeLinManager(classId, this);

            CrownBaseObj origObj, newObj;
            CrownSV newSV;

            // objects first
            foreach (CrownBaseObj aObj in nm.Objects.AddressOrderedCollection)
            {
                newObj = CreateCrownObject(aObj.ClassID, aObj.Address, null);
                newObj.Parent = newNodeMgr;
                newObj.Name = aObj.Name;

                foreach (CrownBaseSV aSV in aObj.StateVariables.IDOrderedCollection)
                {
                    // Puts back the class unit values saved during XML loading before the copy
                    // constructor reads the SV.
                    aSV.RestoreClassUnitValues();
                    newSV = new CrownSV(aSV);
                    newSV.Parent = newObj;
                    if (aSV.IsSensor)
                    {
                        newSV.SvAttached += new SvAttachHandler(sv_SvAttached);
                        newSV.SvDetached += new SvAttachHandler(sv_SvDetached);
                        // we expect to be called immediately if anyone has already subscribed and for every attach/detach after that
                    }
                    newObj.StateVariables.Add(newSV);
                }
                newNodeMgr.Objects.Add(newObj);  // this works on the basis that the ObjectOrdered IS in address order - id it wasn't
                                              // the result would be el sorto with the possibility of some objects not getting their SVs calculated
            }

            return newNodeMgr;
        }

        /// <summary>
        /// Serialised on the static syncObject because vdList is shared. A device of the same class
        /// in vdList is cloned. Otherwise a new manager is built from the definition stream, if
        /// there is one.
        /// </summary>
        public override VirtualDevice VirtualDeviceFactory(byte index)
        {
            lock (syncObject)
            {
                foreach (VirtualDevice vd in vdList)  // we only support 1 in reality but this is how to do it.
                {
                    // Returns a clone from inside the lock, so no XML is read for this class.
                    if (vd.ClassID == classId)
                    {
                        return CloneNodeManager(vd as BradeLinManager);
                    }
                }
                
                // Without a definition stream, this empty manager is returned as is.
                VirtualDevice nmVirtualDevice = new BradeLinManager(classId, this);
                try
                {
                    if (xmlName != String.Empty)
                    {
                        String xmlFullName = AssemblyPath + xmlName;
                        // The disk copy replaces xmlStream only if the file's last access time is
                        // later than assemblyTime.
                        if ((File.Exists(xmlFullName) && File.GetLastAccessTime(xmlFullName) > assemblyTime))
                        {
                            CodeSite.SendFmtMsg("Reading product definition for {0} from disk", ClassName);
                            xmlStream = File.OpenRead(xmlFullName);
                        }
                    }

                    // xmlStream may also have been set before this call, for example by a
                    // subclass, since the field is protected.
                    if (xmlStream != null)
                    {
                        AddStateVariablesToVirtualDevice(nmVirtualDevice);
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged to CodeSite and to the event log, then rethrown to the
                    // caller.
                    CodeSite.SendException("VirtualDeviceFactory", e);
                    TeltaNexLog.Log(e, "VirtualDeviceFactory");
                    throw;
                }
                return nmVirtualDevice;
            }
        }
        #endregion

        #region mapped properties...
        /// <summary>
        /// False here. Subclasses returning true switch to the compact preset layout (3-byte
        /// address, 1-byte SV ID), a 1400-byte packet limit, and no event-log subscription.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsGarveFen
        {
            get { return false; }
        }

        /// <summary>
        /// Sends attribute get or set requests for at most maxObjects non-null objects per tick,
        /// continuing from AttrIndex. With 60 objects and a limit of 25, the ticks cover objects
        /// 0–24, 25–49 and 50–59, and then stop until re-armed.
        /// </summary>
        private void AttributesTimer_Tick(object sender, EventArgs e)
        {
            // AttrIndex starts at -1 when re-armed, so the first tick after arming only moves it
            // to 0.
            if (AttrIndex < 0)  // skip one interval so we can avaoid any transmit buffer dumping
            {
                AttrIndex++;
                return;
            }
            int count = 0;
            // Two product classes get smaller batches of 10 objects per tick.
            int maxObjects = 25;
            if ((ClassID == (ushort)ProductClasses.eIQUSBMP) || (ClassID == (ushort)ProductClasses.eCrownCERack))
            {
                maxObjects = 10;
            }
            while ((count < maxObjects) && (AttrIndex < ObjectCount))
            {
                // Null entries are skipped without counting against the batch, but AttrIndex still
                // advances past them.
                CrownBaseObj anObj = (CrownBaseObj)VirtualDevices[DeviceVD].Objects.Collection[AttrIndex];
                if (anObj != null)
                {
                    if (SettingAttribs)
                    {
                        anObj.SendSetSVAttributes();
                    }
                    else
                    {
                        anObj.SendGetSVAttributes();
                    }
                    count++;
                }
                AttrIndex++;
            }
        }
        #endregion

        #region public methods...
        /// <summary>
        /// A blob SV of exactly two zero bytes has no entries and an empty class header. The node's
        /// class ID is written into those two bytes, in the same header form SVsToPresetBlob uses.
        /// </summary>
        void VerifyCorrectPresetBlobs()
        {
            foreach (CrownSV aSV in PresetObj.StateVariables.Collection)
            {
                if (aSV.DataType == eSvValueTypes.SvTypeBlob)
                {
                    byte[] data = (byte[])aSV.Value;
                    if (data.Length == 2 && data[0] == 0 && data[1] == 0)
                    {
                        Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes(classId), 0, 2), 0, data, 0, 2);
                    }
                }
            }
        }

        /// <summary>
        /// Shared cursor for AttributesTimer_Tick. SendGetSVAttributes and SendSetSVAttributes
        /// reset it; the tick advances it.
        /// </summary>
        int AttrIndex;
        int ObjectCount;
        bool SettingAttribs;

        /// <summary>
        /// Arms the timer to request attributes, starting at object 0 after one skipped tick.
        /// ObjectCount is captured now, so objects added later are not covered.
        /// </summary>
        private void SendGetSVAttributes()
        {
            SettingAttribs = false;
            AttrIndex = -1;
            ObjectCount = VirtualDevices[DeviceVD].Objects.Count;
        }

        /// <summary>
        /// Same as SendGetSVAttributes, but the ticks push attributes to the device instead of
        /// requesting them.
        /// </summary>
        private void SendSetSVAttributes()
        {
            SettingAttribs = true;
            AttrIndex = -1;
            ObjectCount = VirtualDevices[DeviceVD].Objects.Count;
        }
        #endregion

        #region public virtual methods...
        /// <summary>
        /// Empty here; left for subclasses to override.
        /// </summary>
        public virtual void ResetDeviceExceptNetwork()
        {
        }

        protected virtual bool NodeSupportsCurrentPreset
        {
            get { return false; }
        }

        /// <summary>
        /// When true, RequestData subscribes with the other mode and skips the timer-driven
        /// attribute requests.
        /// </summary>
        public virtual bool NodeSupportsSVAttributeSubscription
        {
            get { return false; }
        }

        /// <summary>
        /// Decides which SVs a send-all pushes. Sensors, read-only, momentary and developer-only
        /// SVs are never pushed.
        /// </summary>
        protected virtual bool IncludeInSendAll(CrownSV sv, bool includePresets)
        {
            bool include = !sv.IsSensor && !sv.ReadOnly && !sv.Momentary && !sv.IsDeveloperOnly;
            // On the preset object, the preset name and data SVs follow includePresets instead.
            // Other SVs there follow the general rule.
            if ((sv.Parent as CrownBaseObj).Address == PresetObj.Address)
            {
                if (IsPresetDataSV(sv) || IsPresetNameSV(sv))
                {
                    include = includePresets;
                }
            }
            return include;
        }

        /// <summary>
        /// Sends the listed IDs in one multi-set message and clears the list so the caller can keep
        /// filling it. totalSize is not used here.
        /// </summary>
        private void SendStateVariables(Object obj, List<ushort> svList, int totalSize)
        {
            ushort[] svs = new ushort[svList.Count];
            int i = 0;
            foreach (ushort svID in svList)
            {
                svs[i] = svID;
                i++;
            }
            obj.SendMultiSvSet(svs);
            svList.Clear();
        }

        /// <summary>
        /// Walks the selected virtual device's objects in address order and sends each object's SVs
        /// separately.
        /// </summary>
        public override void SendAllStateVariables(bool includePresets)
        {
            foreach (Object obj in VirtualDevices[DeviceVD].Objects.AddressOrderedCollection)
            {
                SendSVsForOneObject(obj, includePresets);
            }
        }

        /// <summary>
        /// Splits one object's sendable SVs, in ID order, into multi-set packets whose data lengths
        /// sum to less than maxPktSize. Example with a 2000 limit: lengths 900, 900 and 300 give
        /// one packet of the first two (1800). The third starts a new packet that is sent as the
        /// remainder.
        /// </summary>
        public void SendSVsForOneObject(Object obj, bool includePresets)
        {
            int maxPktSize = 2000;
            if (IsGarveFen)
            {
                maxPktSize = 1400;
            }
            List<ushort> svList = new List<ushort>();
            int len;
            int totalLen = 0;
            bool has1ListItem = false;
            foreach (CrownSV currentSV in obj.StateVariables.IDOrderedCollection)
            {
                if (IncludeInSendAll(currentSV, includePresets))
                {
                    len = currentSV.DataLength;
                    // Strict comparison, so a total of exactly maxPktSize does not fit.
                    if ((totalLen + len) < maxPktSize)
                    {
                        totalLen += len;
                        svList.Add(currentSV.ID);
                    }
                    else // create a packet here as it may be to long after this sv is added
                    {
                        // An SV that alone reaches the limit while the list is empty is sent by
                        // itself. This keeps it from being carried over forever.
                        if (svList.Count == 0) // if i don't add this one, i could get stuck in a loop - i hope this can't happen.
                        {
                            svList.Add(currentSV.ID);
                            totalLen = len;
                            has1ListItem = true;
                        }
                        // After sending, an SV sent alone leaves the list empty. Otherwise the
                        // current SV opens the next packet with its own length.
                        SendStateVariables(obj, svList, totalLen);
                        if (has1ListItem)
                        {
                            totalLen = 0;
                            has1ListItem = false;
                        }
                        else // if we haven't have export this sv yet..
                        {
                            svList.Add(currentSV.ID);
                            totalLen = len;
                        }
                    }
                }
            }
            // Sends any SVs left over from the last partial packet.
            if (svList.Count > 0)  // send any remainders
            {
                SendStateVariables(obj, svList, totalLen);
            }
        }

        /// <summary>
        /// Sends state without preset SVs, then subscribes to the node with mode 1 at
        /// SubscriptionRate.
        /// </summary>
        public override void SendAllStateVariables()
        {
            SendAllStateVariables(false);
            this.SendSvSubscribeAll(1, SubscriptionRate);
        }

        /// <summary>
        /// Full push to the device, in this order: repair empty preset blobs, send SVs, send the
        /// venue table, send node-manager attributes, arm attribute pushing, request the software
        /// version, subscribe, subscribe to events, fetch network addresses, then run the base
        /// send.
        /// </summary>
        public override void SendData(bool SendWithPresets)
        {
            VerifyCorrectPresetBlobs();

            SendAllStateVariables(SendWithPresets);

            NodeManager.SendSetVenueTable();

            // The attribute list depends on device support. V3 adds OctopussyPadMode and
            // OctopussyLevelInDBuRMS to the venue-data list. The venue-data list adds
            // AmpErrorLightsCleared, VenueTableV2 and CommandEnable to the base list.
            if (DeviceSupportsVenueDataV3)
            {
                NodeManager.SendSetAttributes(new ushort[] { NodeManagerAttributeIDs.ChannelList,
                                                             NodeManagerAttributeIDs.CurrentPreset,
                                                             NodeManagerAttributeIDs.PreFilterLinksEnabled,
                                                             NodeManagerAttributeIDs.LocalLinkBypassEnabled,
                                                             NodeManagerAttributeIDs.LocalLinkBypassValid,
                                                             NodeManagerAttributeIDs.AECEnables,
                                                             NodeManagerAttributeIDs.LinkButtons,
                                                             NodeManagerAttributeIDs.LinkLatches,
                                                             NodeManagerAttributeIDs.PhantomPowerStatus,
                                                             NodeManagerAttributeIDs.FaderRemoteControls,
                                                             NodeManagerAttributeIDs.FaderRemoteEnables,
                                                             NodeManagerAttributeIDs.BreakoutBufferSettings,
                                                             NodeManagerAttributeIDs.OctopussyGain,
                                                             NodeManagerAttributeIDs.OctopussyMute,
                                                             NodeManagerAttributeIDs.OctopussyBalance,
                                                             NodeManagerAttributeIDs.AmpErrorLightsCleared,
                                                             NodeManagerAttributeIDs.VenueTableV2,
                                                             NodeManagerAttributeIDs.CommandEnable,
                                                             NodeManagerAttributeIDs.OctopussyPadMode,
                                                             NodeManagerAttributeIDs.OctopussyLevelInDBuRMS
                                                           });

            }
            else if (DeviceSupportsVenueData)
            {
                NodeManager.SendSetAttributes(new ushort[] { NodeManagerAttributeIDs.ChannelList,
                                                             NodeManagerAttributeIDs.CurrentPreset,
                                                             NodeManagerAttributeIDs.PreFilterLinksEnabled,
                                                             NodeManagerAttributeIDs.LocalLinkBypassEnabled,
                                                             NodeManagerAttributeIDs.LocalLinkBypassValid,
                                                             NodeManagerAttributeIDs.AECEnables,
                                                             NodeManagerAttributeIDs.LinkButtons,
                                                             NodeManagerAttributeIDs.LinkLatches,
                                                             NodeManagerAttributeIDs.PhantomPowerStatus,
                                                             NodeManagerAttributeIDs.FaderRemoteControls,
                                                             NodeManagerAttributeIDs.FaderRemoteEnables,
                                                             NodeManagerAttributeIDs.BreakoutBufferSettings,
                                                             NodeManagerAttributeIDs.OctopussyGain,
                                                             NodeManagerAttributeIDs.OctopussyMute,
                                                             NodeManagerAttributeIDs.OctopussyBalance,
                                                             NodeManagerAttributeIDs.AmpErrorLightsCleared,
                                                             NodeManagerAttributeIDs.VenueTableV2,
                                                             NodeManagerAttributeIDs.CommandEnable,
                                                           });
            }
            else
            {
                // Base list for devices without venue-data support.
                NodeManager.SendSetAttributes(new ushort[]
                        {
                            NodeManagerAttributeIDs.ChannelList,
                            NodeManagerAttributeIDs.CurrentPreset,
                            NodeManagerAttributeIDs.PreFilterLinksEnabled,
                            NodeManagerAttributeIDs.LocalLinkBypassEnabled,
                            NodeManagerAttributeIDs.LocalLinkBypassValid,
                            NodeManagerAttributeIDs.AECEnables,
                            NodeManagerAttributeIDs.LinkButtons,
                            NodeManagerAttributeIDs.LinkLatches,
                            NodeManagerAttributeIDs.PhantomPowerStatus,
                            NodeManagerAttributeIDs.FaderRemoteControls,
                            NodeManagerAttributeIDs.FaderRemoteEnables,
                            NodeManagerAttributeIDs.BreakoutBufferSettings,
                            NodeManagerAttributeIDs.OctopussyGain,
                            NodeManagerAttributeIDs.OctopussyMute,
                            NodeManagerAttributeIDs.OctopussyBalance,
                        });
            }
            // Only arms the attributes timer. The actual set-attribute messages go out on later
            // ticks.
            SendSetSVAttributes();
            NodeManager.SendGetSoftwareVersion();
            this.SendSvSubscribeAll(1, SubscriptionRate);

            // Event mask 0x00010010 on address 0xFFFF enables the hardware-config events; skipped
            // for GarveFen.
            if (!IsGarveFen)
            {
                SendSubscribeEventLog(0xFFFF, 0x00010010);  // Enable events needed for hardware config.
            }

            GetNetworkAddresses(Online);
            base.SendData(SendWithPresets);
        }

        /// <summary>
        /// Pull from the device: subscribe, enable events, fetch all node-manager attributes, fetch
        /// SV attributes, fetch the venue table, then run the base request.
        /// </summary>
        public override void RequestData()
        {
            // Mode 5 is used when the device supports attribute subscription, mode 1 otherwise.
            if (NodeSupportsSVAttributeSubscription)
            {
                this.SendSvSubscribeAll(5, SubscriptionRate);
            }
            else
            {
                this.SendSvSubscribeAll(1, SubscriptionRate);
            }

            if (!IsGarveFen)
            {
                SendSubscribeEventLog(0xFFFF, 0x00010010);  // Enable events needed for hardware config.
            }

            NodeManager.SendGetAllAttributes();
            // Without attribute subscription, SV attributes are fetched in timer batches instead.
            if (!NodeSupportsSVAttributeSubscription)
            {
                SendGetSVAttributes();
            }

            // Clears VenueActionsAsString before requesting the venue table.
            NodeManager.VenueActionsAsString = false;
            NodeManager.SendGetVenuTable();

            GetNetworkAddresses(Online);
            base.RequestData();
        }

        /// <summary>
        /// Busy is held true for the whole restore, including any node-manager initialisation
        /// triggered below.
        /// </summary>
        public override void FromXml(XmlTextReader r)
        {
            Busy = true;
            base.FromXml(r);

            // An empty channel table after loading means initialisation has not happened yet, so
            // it runs here.
            if (NodeManager.ChannelTable.Count == 0)  // use as criteria for checking node was lazy, usually when the SV_SET is set into the node *before* the EVT_NODE_ADDED in the archived commands.
            {
                InitializeNodeManager(Online);
            }

            Busy = false;
        }

        /// <summary>
        /// Unhooks itself from the form's Closed event and drops the reference, so ProductForm is
        /// null once the form closes.
        /// </summary>
        protected void ProductFormClosed(object sender, EventArgs e)
        {
            if (ProductForm != null)
            {
                ProductForm.Closed -= new System.EventHandler(this.ProductFormClosed);
                ProductForm = null;
            }
        }

        /// <summary>
        /// Linear search of the cached ID arrays. An SV counts as preset data or preset name when
        /// its ID appears there.
        /// </summary>
        public override bool IsPresetDataSV(StateVariable sv)
        {
            return Array.IndexOf<ushort>(PresetDataIDs, sv.ID) != -1;
        }

        public override bool IsPresetNameSV(StateVariable sv)
        {
            return Array.IndexOf<ushort>(PresetNameIDs, sv.ID) != -1;
        }

        /// <summary>
        /// presetNr is 1-based. For example, preset 1 maps to the first ID, and 0 is out of range.
        /// </summary>
        public override ushort PresetNameID(ushort presetNr)
        {
            return PresetNameIDs[presetNr - 1];
        }

        public override ushort PresetDataID(ushort presetNr)
        {
            return PresetDataIDs[presetNr - 1];
        }

        /// <summary>
        /// Returns one name per preset name ID, in ID-array order, read directly from the preset
        /// object's SV values.
        /// </summary>
        public override String[] GetPresetNames()
        {
            String[] presetNames = new String[PresetNameIDs.Length];
            for (int i = 0; i < PresetNameIDs.Length; i++)
            {
                presetNames[i] = (String)PresetObj.StateVariables[PresetNameIDs[i]].Value;
            }
                
            return presetNames;
        }
        #endregion

        #region protected internal methods and properties
        /// <summary>
        /// Cached on first read. A null result from GetPresetNameIDs is not cached, so the next
        /// read tries again.
        /// </summary>
        [Browsable(false)]
        public ushort[] PresetNameIDs
        {
            get
            {
                if (presetNameIDs == null)
                {
                    presetNameIDs = GetPresetNameIDs();
                }
                return presetNameIDs;
            }
        }

        [Browsable(false)]
        public ushort[] PresetDataIDs
        {
            get
            {
                if (presetDataIDs == null)
                {
                    presetDataIDs = GetPresetDataIDs();
                }
                return presetDataIDs;
            }
        }

        /// <summary>
        /// Returns 1-based positions. An ID not in the array gives -1 + 1 = 0.
        /// </summary>
        public override ushort PresetNameIDToPresetNr(ushort anID)
        {
            return (ushort)(Array.IndexOf<ushort>(PresetNameIDs, anID) + 1);
        }

        /// <summary>
        /// Rebuilds the compare snapshot. First, every object in the node manager gets a CompareObj
        /// holding the current value of each preset-included SV. Then entries parsed for the preset
        /// number stored in LastPreset overwrite the matching values.
        /// </summary>
        public override void CreatePresetCompareSvs()
        {
            if (PresetCompareList == null)
            {
                PresetCompareList = new List<CompareObj>(); ;
            }
            else
            {
                PresetCompareList.Clear();
            }

            // get the data from the SVs for comparison
            foreach (CrownBaseObj obj in NodeManager.Objects.Collection)
            {
                // Every object gets a CompareObj, even one with no preset-included SVs; its list
                // then stays empty.
                CompareObj newComp = new CompareObj(obj.Address);
                PresetCompareList.Add(newComp);
                foreach (CrownSV aSV in obj.StateVariables.Collection)
                {
                    if (aSV.IncludeInPreset)
                    {
                        newComp.SVList.Add(new CompareSV(aSV.ID, aSV.Value));
                    }
                }
            }

            // load the preset into that data.
            if (PresetObj.StateVariables[GetLastPresetSVID()] == null)
            {
                // Without a LastPreset SV, the snapshot keeps the current values only.
                return;
            }
            // Entries whose object or SV is not in the snapshot are ignored. Each entry stops at
            // the first matching object and SV ID.
            List<PresetEntry> presetEntries = ParsePresetBlob((ushort)((byte)PresetObj.StateVariables[GetLastPresetSVID()].Value));
            foreach (PresetEntry pE in presetEntries)
            {
                foreach (CompareObj cObj in PresetCompareList)
                {
                    if (cObj.Address == pE.ObjAddress)
                    {
                        for (int i = 0; i < cObj.SVList.Count; i++)
                        {
                            CompareSV cSV = cObj.SVList[i];
                            if (cSV.ID == pE.SVID)
                            {
                                cSV.Value = pE.Value;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on each timer tick, but only offline. It sets the PresetValid SV to 0 at the first
        /// snapshot value that no longer equals the live SV value, and to 1 when every value
        /// matches. A notification fires only when the flag actually changes.
        /// </summary>
        public override void CompareToPresetCompareSvs()
        {
            if (!Online && NodeManager != null && PresetObj != null)
            {
                StateVariable isPreset = PresetObj.StateVariables[GetPresetValidSVID()];

                foreach (CompareObj cObj in PresetCompareList)
                {
                    CrownBaseObj aObj = (CrownBaseObj)NodeManager.Objects[cObj.Address];
                    if (aObj != null)
                    {
                        foreach (CompareSV cSV in cObj.SVList)
                        {
                            CrownSV sv = (CrownSV)aObj.StateVariables[cSV.ID];
                           
                            // Compared with Equals on the boxed values, so the value types must
                            // match as well as the values.
                            if (!(sv.Value).Equals(cSV.Value))
                            {
                                if ((byte)isPreset.Value != 0)
                                {
                                    isPreset.Value = 0;
                                    isPreset.FireAppNotification(this, eSvChangeType.AppNotification);
                                }
                                // Returns at the first mismatch, so later objects are not checked
                                // in that pass.
                                return;
                            }
                        }
                    }
                }
                if (isPreset != null)
                {
                    if ((byte)isPreset.Value != 1)
                    {
                        isPreset.Value = 1;
                        isPreset.FireAppNotification(this, eSvChangeType.AppNotification);
                    }
                }
            }
        }

        /// <summary>
        /// Interval starts at 2 s, set in InitializeNodeManager.
        /// </summary>
        void PresetValidTimer_Tick(object sender, EventArgs e)
        {
            CompareToPresetCompareSvs();
        }

        // runs on real time manipulation of the local ccrack
        public override void PresetToSVs(ushort presetNr)
        {
            // Loads the stored name and blob for presetNr, then applies the blob to the live SVs.
            String name = null;
            byte[] blob = null;
            GetPresetNameAndData(presetNr, ref name, ref blob);
            PresetBlobToSVs(blob);
        }

        /// <summary>
        /// Captures the current SVs as a blob and stores it with the given name under presetNr.
        /// </summary>
        protected override void SVsToPreset(ushort presetNr, String presetName)
        {
            byte[] blob = SVsToPresetBlob();
            StorePresetNameAndData(presetNr, presetName, blob);
        }

        /// <summary>
        /// Applies a preset blob to the live SVs of virtual device 0. It skips the two-byte class
        /// header, then reads entries until the end. Each entry is address, SV ID, type byte and
        /// value: 4+2+1 header bytes normally, 3+1+1 for GarveFen.
        /// </summary>
        public void PresetBlobToSVs(byte[] blob)
        {
            // The modified flag on preset SVs is cleared before any values are applied.
            ClearModifiedFlagOnPresetSVs();
            if (blob.Length >= 2)
            {

                int index = 0;

                // The first two bytes hold the class ID written by SVsToPresetBlob; the value read
                // is not used further.
                UInt16 dataLen = BitConverter.ToUInt16(SwapBytes(blob, index, 2), 0);
                index += 2;
                UInt16 lastSvID = 0xFFFF;
                UInt32 lastObjAddr = 0xFFFF;

                while (index < blob.Length)
                {
                    // Stops if the remaining bytes cannot hold an entry header: 7 bytes normally,
                    // 5 for GarveFen.
                    if (index + (IsGarveFen ? 5 : 7) > blob.Length)
                    {
                        CodeSite.SendFmtMsg("Truncated entry in preset blob at index {0}", index);
                        break;
                    }
                    UInt32 objAddr;
                    UInt16 svID;
                    if (IsGarveFen)
                    {
                        // The 3-byte GarveFen address is rebuilt into a 4-byte buffer with a zero
                        // leading byte, the reverse of the 3-byte write in SVsToPresetBlob.
                        byte[] temp = new Byte[4];
                        temp[0] = 0; 
                        Buffer.BlockCopy(blob, index, temp, 1, 3);
                        objAddr = BitConverter.ToUInt32(SwapBytes(temp, 0, 4), 0);
                        index += 3;
                    }
                    else
                    {
                        objAddr = BitConverter.ToUInt32(SwapBytes(blob, index, 4), 0);
                        index += 4;
                    }
                    if (IsGarveFen)
                    {
                        // GarveFen IDs are a single byte, so only IDs 0–255 survive this layout.
                        svID = (UInt16)(blob[index]);
                        index++;
                    }
                    else
                    {
                        svID = BitConverter.ToUInt16(SwapBytes(blob, index, 2), 0);
                        index += 2;
                    }

                    eSvValueTypes dataType = (eSvValueTypes)blob[index];

                    index++;

                    StateVariable sv = null;
                    // Unknown objects or SV IDs are logged with the previous entry's address or ID
                    // for context.
                    CrownBaseObj obj = (CrownBaseObj)VirtualDevices[0].Objects[objAddr];
                    if (obj == null)
                    {
                        CodeSite.SendFmtMsg(
                            "Unknown Object address in preset blob LastAddr={0} ThisAddr={1}", lastObjAddr, objAddr);
                    }
                    else
                    {
                        sv = obj.StateVariables[svID];
                        if (sv == null)
                        {
                            CodeSite.SendFmtMsg(
                               "Unknown SV ID in preset blob LastID={0} ThisID={1}", lastSvID, svID);
                        }
                    }


                    lastObjAddr = objAddr;
                    lastSvID = svID;

                    // An entry for an unknown SV is still decoded into a discarded value. This
                    // advances index past it, so the following entries stay aligned.
                    if (sv == null)
                    {
                        object dummyData = null;
                        index = RetrieveSVValueFromPresetBlob(blob, index, 0xFFFF, dataType, ref dummyData);
                    }
                    else
                    {
                        // Offline, listeners are told about each applied value. In every case the
                        // SV is marked as preset-sourced.
                        index = RetrieveSVValueFromPresetBlob(blob, index, 0xFFFF, sv);
                        if (!Online)
                        {
                            sv.FireAppNotification(null, eSvChangeType.AppNotification);
                        }
                        sv.Flags = ((SVFLAGS)((ushort)sv.Flags | (ushort)SVFLAGS.PRESET_TYPE_SV));
                    }
                }
            }
            SetPresetSVsToDefault(); // MCDCN-663
        }

        /// <summary>
        /// Serialises every preset-included SV that is not at its default. Objects go in address
        /// order and SVs in ID order. A first pass sizes the buffer and a second pass fills it with
        /// the same filter, so both passes must agree.
        /// </summary>
        public override byte[] SVsToPresetBlob()
        {
            // calculate size - needed max size of blob before
            // caller's allocation of buffer space.

            ushort blobSize = 0;
            // Per entry: 4 + 2 + 1 + data length normally, 3 + 1 + 1 + data length for GarveFen.
            // For example, a 4-byte value costs 11 bytes, or 9 for GarveFen.
            foreach (CrownBaseObj anObj in VirtualDevices[0].Objects.AddressOrderedCollection)
            {
                foreach (CrownSV aSV in anObj.StateVariables.IDOrderedCollection)
                {
                    if (aSV.IncludeInPreset && !aSV.IsDefault()) // we want to save class specific entries to do flat file compares
                    {
                        if (IsGarveFen)
                        {
                            blobSize += (ushort)(3 + 1 + 1 + aSV.DataLength);
                        }
                        else
                        {
                            blobSize += (ushort)(4 + 2 + 1 + aSV.DataLength);
                        }
                    }
                }
            }
            // Two extra bytes hold the class ID header.
            byte[] blob = new byte[blobSize + 2];
            int index = 0;

            // block has to contain the class id so 
            Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes(this.classId), 0, 2), 0, blob, index, 2);
            index += 2;

            foreach (CrownBaseObj anObj in VirtualDevices[0].Objects.AddressOrderedCollection)
            {
                foreach (CrownSV aSV in anObj.StateVariables.IDOrderedCollection)
                {
                    if (aSV.IncludeInPreset && !aSV.IsDefault())
                    {
                        if (IsGarveFen)
                        {
                            // Writes the last three of the four swapped address bytes. The decoder
                            // restores the dropped byte as zero, so only addresses whose dropped
                            // byte is zero round-trip.
                            Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes(anObj.Address), 0, 4), 1, blob, index, 3);
                            index += 3;
                        }
                        else
                        {
                            Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes(anObj.Address), 0, 4), 0, blob, index, 4);
                            index += 4;
                        }
                        if (IsGarveFen)
                        {
                            blob[index] = (byte)aSV.ID;
                            index++;
                        }
                        else
                        {
                            Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes(aSV.ID), 0, 2), 0, blob, index, 2);
                            index += 2;
                        }

                        blob[index] = (byte)aSV.DataType;
                        index++;

                        // The helper writes the value and returns the index just past it.
                        index = CopySVDataToPresetBlob(blob, index, aSV);
                    }
                }
            }

            return blob;
        }
        #endregion

        #region protected presets...
        /// <summary>
        /// Builds a blob in the same layout as SVsToPresetBlob, but from parsed entries. The sizes
        /// are trusted from each entry's Length.
        /// </summary>
        public override byte[] PresetEntriesToPresetBlob(List<PresetEntry> presetEntries)
        {
            // calculate size - needed max size of blob before
            // caller's allocation of buffer space.

            ushort blobSize = 0;
            // Same per-entry arithmetic as SVsToPresetBlob.
            foreach (PresetEntry presetEntry in presetEntries)
            {
                if (IsGarveFen)
                {
                    blobSize += (ushort)(3 + 1 + 1 + presetEntry.Length);
                }
                else
                {
                    blobSize += (ushort)(4 + 2 + 1 + presetEntry.Length);
                }
            }
            byte[] blob = new byte[blobSize + 2];
            int index = 0;

            // block has to contain the class id so 
            Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes(this.classId), 0, 2), 0, blob, index, 2);
            index += 2;

            foreach (PresetEntry presetEntry in presetEntries)
            {
                if (IsGarveFen)
                {
                    Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes(presetEntry.ObjAddress), 0, 4), 1, blob, index, 3);
                    index += 3;
                }
                else
                {
                    Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes(presetEntry.ObjAddress), 0, 4), 0, blob, index, 4);
                    index += 4;
                }
                if (IsGarveFen)
                {
                    blob[index] = (byte)presetEntry.SVID;
                    index++;
                }
                else
                {
                    Buffer.BlockCopy(SwapBytes(BitConverter.GetBytes(presetEntry.SVID), 0, 2), 0, blob, index, 2);
                    index += 2;
                }

                blob[index] = (byte)presetEntry.DataType;
                index++;

                // Asserts that the value written takes exactly presetEntry.Length bytes.
                // ParsePresetBlob sets that length from the bytes it consumed, so parsing and
                // rebuilding agree.
                int start = index;
                index = CopySVDataToPresetBlob(blob, index, presetEntry.DataType, presetEntry.Value);
                Raize.CodeSiteLogging.CodeSite.Assert(index - start == presetEntry.Length, "PresentEntriesToPresetBlob: incorrect length - " + presetEntry.ToString());
            }

            return blob;
        }

        /// <summary>
        /// Decodes a blob into entries without touching any SV. Each entry gets its address, ID,
        /// type, value, byte length and hex dump, plus object and SV names when the node manager
        /// knows them.
        /// </summary>
        public override List<PresetEntry> ParsePresetBlob(byte[] blob)
        {
            List<PresetEntry> presetEntries = new List<PresetEntry>();

            int index = 0;
            // Blobs shorter than two bytes give an empty list.
            if (blob.Length >= 2)
            {
                UInt16 dataLen = BitConverter.ToUInt16(SwapBytes(blob, index, 2), 0);
                index += 2;

                // Loops while at least two bytes remain. The truncation check below then rejects a
                // partial header.
                while (index < blob.Length - 1)
                {
                    if (index + (IsGarveFen ? 5 : 7) > blob.Length)
                    {
                        CodeSite.SendFmtMsg("Truncated entry in preset blob at index {0}", index);
                        break;
                    }
                    PresetEntry presetEntry = new PresetEntry();

                    UInt32 objAddr;
                    UInt16 svID;     
                    if (IsGarveFen)
                    {
                        byte[] temp = new Byte[4];
                        temp[0] = 0; 
                        Buffer.BlockCopy(blob, index, temp, 1, 3);
                        objAddr = BitConverter.ToUInt32(SwapBytes(temp, 0, 4), 0);
                        index += 3;
                    }
                    else
                    {
                        objAddr = BitConverter.ToUInt32(SwapBytes(blob, index, 4), 0);
                        index += 4;
                    }
                    presetEntry.ObjAddress = (Int32)objAddr;
                    if (IsGarveFen)
                    {
                        svID = (UInt16)(blob[index]);
                        index++;
                    }
                    else
                    {
                        svID = BitConverter.ToUInt16(SwapBytes(blob, index, 2), 0);
                        index += 2;
                    }
                    presetEntry.SVID = svID;
                    presetEntry.DataType = (eSvValueTypes)blob[index];
                    index++;

                    // Length is the number of bytes the value took, measured from where the type
                    // byte ends.
                    int startMark = index;
                    index = RetrieveSVValueFromPresetBlob(blob, index, 0xFFFF, presetEntry.DataType, ref presetEntry.Value);
                    presetEntry.Length = (ushort)(index - startMark);
                    presetEntry.RawValue = DumpHexValues(blob, startMark, presetEntry.Length);

                    // Names are looked up in the node manager. Entries for unknown objects or SVs
                    // are still returned, just without names.
                    CrownBaseObj obj = (CrownBaseObj)NodeManager.Objects[objAddr];
                    if (obj != null)
                    {
                        presetEntry.ObjName = obj.Name;
                        CrownBaseSV sv = (CrownBaseSV)obj.StateVariables[svID];
                        if (sv != null)
                        {
                            presetEntry.SVName = sv.Name;
                        }
                    }
                    presetEntries.Add(presetEntry);
                }
            }

            return presetEntries;
        }

        // runs only on open/restore action of a preset file
        public override void PresetFromFile(String fileName, ushort presetNr)
        {
            // Rejects a file that IsXMLPresetFile does not accept, showing an error box and
            // storing nothing.
            if (!IsXMLPresetFile(fileName))
            {
                MessageBox.Show("File selected is not a valid preset file.", "Open Preset File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
 
            String presetName = "";
            XmlTextReader textReader = new XmlTextReader(fileName);
            // With no resolver, external resources referenced by the file are not fetched while
            // reading.
            textReader.XmlResolver = null;
            byte[] blob = PresetFromXml(textReader, out presetName);
            textReader.Close();

            // A null blob from PresetFromXml leaves the preset slot unchanged.
            if (blob != null)
            {
                StorePresetNameAndData(presetNr, presetName, blob);
            }
        }
        #endregion

        #region filter functions ...
        /// <summary>
        /// Reads six consecutive SVs starting at SVID: bypass, frequency, Q, gain, flat gain offset
        /// and method. Returns true when bypass is off, frequency is 1000, Q is 4, offset is 0,
        /// gain is 12, and either defaultType is 0 or the method equals it.
        /// </summary>
        public bool FilterIsDefault(Object obj, ushort SVID, ushort defaultType)
        {
            bool bypass = (double)obj.StateVariables[SVID].UnitValue == 1.0;
            double frequency = (double)obj.StateVariables[(ushort)(SVID + 1)].UnitValue;
            double qValue = (double)obj.StateVariables[(ushort)(SVID + 2)].UnitValue;
            // Q is scaled and rounded before comparing. For example, 4.0002 × 1000 rounds to 4000
            // and matches, while 4.01 gives 4010 and does not.
            qValue = Math.Round(qValue * 1000.0);  // bleh - can't use UnitValue in this case because it is float to start with so precision lost.
            double gain = (double)obj.StateVariables[(ushort)(SVID + 3)].UnitValue;
            double flatGainOffset = (double)obj.StateVariables[(ushort)(SVID + 4)].UnitValue;
            ushort method = (ushort)obj.StateVariables[(ushort)(SVID + 5)].UnitValue;

            return !bypass &&
                    frequency == 1000.0 &&
                    qValue == 4000.0 &&
                    flatGainOffset == 0.0 &&
                    gain == 12.0 &&
                    (defaultType == 0 || method == defaultType);
        }

        /// <summary>
        /// Runs when a watched filter's frequency or method SV sends an app notification. It
        /// recomputes whether that filter's DisplayHz SV is writable from the current method value.
        /// </summary>
        private void sv_SvFilterTypeChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
            if (type == eSvChangeType.AppNotification)
            {
                if (sv.Parent is CrownBaseObj)
                {
                    Object obj = sv.Parent as CrownBaseObj;
                    StateVariable methodSV = obj.StateVariables[(ushort)(SVIDS.eMethod)];
                    CrownSV displayHz = (CrownSV)obj.StateVariables[(ushort)(SVIDS.eDisplayHz)];
                    byte methodVal = (byte)methodSV.Value;
                    // Methods 0, 5 and 6 clear the READONLY flag on DisplayHz; every other method
                    // sets it.
                    switch (methodVal)
                    {
                        case 0://eFILTER_6dB
                        case 5://eFILTER_UPPER_SHELF
                        case 6://eFILTER_LOWER_SHELF
                            // writable for 6dB, Upper Shelf & Lower Shelf
                            displayHz.SVFlags = (SVFLAGS)((ushort)displayHz.SVFlags & ~(ushort)SVFLAGS.READONLY);
                            break;
                        // 1   eFILTER_SLOPE
                        // 2   eFILTER_THROUGH
                        // 3   eFILTER_NOTCH
                        // 4   eFILTER_BAND_PASS
                        default:
                            displayHz.SVFlags = (SVFLAGS)((ushort)displayHz.SVFlags | (ushort)SVFLAGS.READONLY);
                            break;
                    }
                    // Listeners are told the read-only state may have changed, even when the flag
                    // already had that value.
                    displayHz.FireAppNotification(null, eSvChangeType.ReadOnlyChanged);
                }
            }
        }
        #endregion
    }
}
#endregion
