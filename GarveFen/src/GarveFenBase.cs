/*
 * Models a two-channel amplifier node. It looks up the device's processing objects and stores them
 * in per-channel fields, and it links the bridge/mono state variable to flag changes on channel 2.
 * It also maps mute, solo, grouping, preset, paste and help requests onto fixed object and
 * state-variable IDs. InitializeNodeManager fills the fields that later members read, and members
 * such as MutePrim and FrontPanelIsLocked throw if their field is still null. Product subclasses
 * set the class ID and the embedded definition and preset streams in VirtualDeviceFactory before
 * the base factory runs, and InitializeNodeManager later reads presetXMLStream. FormFactory hands
 * per-object editing to GarveFenObj.Edit, and CreateCrownObject makes every object a GarveFenObj.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.ComponentModel;
using GalveVio;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Interfaces;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.TeltaNexApp;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace GarveFen
{
    public class GarveFenBase : BradeLin, ILockFrontPanel
    {
        /// <summary>
        /// Embedded default-preset XML set by the product subclasses. It is read only when the node
        /// is offline and the preset data is empty; when it is null, nothing is loaded.
        /// </summary>
        protected Stream presetXMLStream;

        public CrownBaseObj objStereoMono = null;
        public CrownBaseObj objAmpGlobal = null;
        public CrownBaseObj objAmpInput = null;
        public CrownBaseObj objPresets = null;
        /// <summary>
        /// Per-channel arrays are indexed by channel minus one, so index 0 holds channel 1 and
        /// index 1 holds channel 2, matching the (byte)(i + 1) passed in InitializeNodeManager.
        /// </summary>
        public CrownBaseObj[] objAmpMonitor = new CrownBaseObj[2] { null, null };
        public CrownBaseObj[] objSubSynth = new CrownBaseObj[2] { null, null };
        public CrownBaseObj[] objInputEQ = new CrownBaseObj[2] { null, null };
        public CrownBaseObj[] objXOver = new CrownBaseObj[2] { null, null };
        public CrownBaseObj[] objDelay = new CrownBaseObj[2] { null, null };
        public CrownBaseObj[] objLimiter = new CrownBaseObj[2] { null, null };
        public CrownBaseObj[] objAmpOutput = new CrownBaseObj[2] { null, null };
        public CrownBaseObj[] objOutputEQ = new CrownBaseObj[2] { null, null };

        /// <summary>
        /// First preset data SV ID. It equals the first entry that GetPresetDataIDs returns (25),
        /// and InitializeNodeManager checks this SV to decide whether the presets are empty.
        /// </summary>
        protected ushort firstPresetDataSVID = 25;

        #region Constructor
        public GarveFenBase(ushort address, bool online, IQMessaging msg)
            : base(address, online, msg)
        {
        }

        public GarveFenBase(ushort address, bool online, IQMessaging msg, XmlTextReader r)
            : base(address, online, msg, r)
        {
        }
        #endregion

        /// <summary>
        /// Every object the base builds for this node becomes a GarveFenObj, which SetupSVBuddies
        /// relies on when it casts each object.
        /// </summary>
        public override CrownBaseObj CreateCrownObject(ushort classid, UInt32 address, object parent)
        {
            return (new GarveFenObj(classid, address, parent));
        }

        /// <summary>
        /// Bridged mode is value 1 in SV 1 of objStereoMono. Only the application's value sets
        /// act here (a window's local write, or SetValue); other change types are ignored.
        /// </summary>
        private void BridgeMonoStatusChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
            if (type == eSvChangeType.Local || type == eSvChangeType.Value)
            {
                foreach (CrownBaseObj o in this.VirtualDevices[0].Objects.Collection)
                {
                    // Only channel 2 objects are touched; when bridged, their settable SVs get
                    // flag bit 0 set.
                    if (o.Channel == 2)
                    {
                        foreach (CrownSV s in o.StateVariables.Collection)
                        {
                            // Device parameters and sensor values keep their flags; only the other
                            // SVs change.
                            if (!s.DevParam && !s.IsSensor)
                            {
                                if ((byte)sv.Value == 1)
                                {
                                    // Sets bit 0 and keeps the other bits, e.g. flags 0x0006
                                    // become 0x0007.
                                    s.SVFlags = (SVFLAGS)((ushort)((int)s.Flags | 1));
                                }
                                else
                                {
                                    // Clears bit 0 within the low 16 bits, e.g. 0x0007 becomes
                                    // 0x0006; a value whose bit 0 is already clear stays the same.
                                    s.SVFlags = (SVFLAGS)((ushort)((int)s.Flags & 0xFFFE));
                                }
                                s.FireAppNotification(null, eSvChangeType.APP_FLAGMASK_CHANGED);
                                s.FireAppNotification(null, eSvChangeType.APP_UPDATE);
                            }
                        }
                    }
                }
                // Outside assemblies whose name contains "BandManager", a bridge change closes
                // every open child window. The loop always closes entry 0 and ends only once
                // closing has removed the windows from ChildWindowList.
                if (!this.AssemblyName.Contains("BandManager"))
                {
                    // close all children windows
                    while (this.ChildWindowList.Count > 0)
                        this.ChildWindowList[0].Close();
                }
            }
        }

        public override void InitializeNodeManager(bool online)
        {
            // The object fields are filled before base.InitializeNodeManager.
            // InitializeGroupingWizard reads objAmpMonitor, objDelay and objAmpOutput, so those
            // must be set before it runs.
            this.objStereoMono = this.GetObject(0, 120, 0);
            this.objAmpGlobal = this.GetObject(0, 140, 0);
            this.objAmpInput = this.GetObject(1, 20, 0);
            this.objPresets = this.GetObject(8, 130, 0);

            // The crossover uses two object classes, 60 for channel 1 and 70 for channel 2;
            // CanPasteBetween allows copying between them.
            this.objXOver[0] = this.GetObject(4, 60, 1);
            this.objXOver[1] = this.GetObject(4, 70, 2);

            for (int i = 0; i < 2; i++)
            {
                this.objLimiter[i] = this.GetObject(6, 110, (byte)(i + 1));
                this.objSubSynth[i] = this.GetObject(3, 90, (byte)(i + 1));
                this.objInputEQ[i] = this.GetObject(3, 50, (byte)(i + 1));
                this.objOutputEQ[i] = this.GetObject(9, 200, (byte)(i + 1));
                this.objDelay[i] = this.GetObject(5, 100, (byte)(i + 1));
                this.objAmpMonitor[i] = this.GetObject(1, 40, (byte)(i + 1));
                this.objAmpOutput[i] = this.GetObject(1, 30, (byte)(i + 1));
            }

            base.InitializeNodeManager(online);

            // Subscribed after base initialization; from then on a write to SV 1, including one
            // made through IsBridged, reaches BridgeMonoStatusChanged.
            this.objStereoMono.StateVariables[1].SvChanged += new SvChangeHandler(BridgeMonoStatusChanged);

            StateVariable DataSV = this.PresetObj.StateVariables[this.firstPresetDataSVID];
            if (!this.Online)
            {
                // Default presets load only when offline and only when the first data slot is null
                // or holds two bytes or fewer; when online, nothing is loaded here.
                if (((byte[])DataSV.Value == null) || (((byte[])DataSV.Value).Length <= 2))
                {
                    //Populate the preset data
                    if (presetXMLStream != null)
                    {
                        // WhitespaceHandling.None drops whitespace nodes before FromXml reads the
                        // preset object, and the reader is closed right after.
                        XmlTextReader reader = new XmlTextReader(presetXMLStream);
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        this.PresetObj.FromXml(reader);
                        reader.Close();
                    }
                }
            }
            
            // Cleared last, after the object fields, the bridge handler and the preset data are in
            // place.
            this.SendFlagsToDevice = false;
        }

        /// <summary>
        /// Hands buddy setup to each object in the DeviceVD virtual device; each object uses its
        /// own class ID to choose which SVs it groups.
        /// </summary>
        protected override void SetupSVBuddies()
        {
            // Every object in this virtual device must be a GarveFenObj, or the foreach cast
            // throws.
            foreach (GarveFenObj o in this.VirtualDevices[DeviceVD].Objects.Collection)
            {
                o.SetupSVBuddies();
            }
        }

        protected override void InitializeGroupingWizard()
        {
            // Channels 1 and 2 each register one input entry and one output entry; index also
            // picks the array slot index - 1.
            for (byte index = 1; index <= 2; index++)
            {
                NodeManager.ChannelTable.Add(new Channel("Input " + index.ToString(), index, eChannelType.Input));
                // The input view is SV 2 of the channel's monitor object; the output view below is
                // SV 3 of the same object.
                this.AddChannelSV(index, this.objAmpMonitor[index - 1].StateVariables[2], eChannelType.Input, eChannelSvType.VIEW);

                NodeManager.ChannelTable.Add(new Channel("Output " + index.ToString(), index, eChannelType.Output));
                this.AddChannelSV(index, this.objDelay[index - 1].StateVariables[1], eChannelType.Output, eChannelSvType.Delay);
                this.AddChannelSV(index, this.objAmpMonitor[index - 1].StateVariables[3], eChannelType.Output, eChannelSvType.VIEW);
                // Gain is SV 0 and mute is SV 2 of the amp output object; SV 2 is also the one
                // MutePrim writes.
                this.AddChannelSV(index, this.objAmpOutput[index - 1].StateVariables[0], eChannelType.Output, eChannelSvType.GAIN);
                this.AddChannelSV(index, this.objAmpOutput[index - 1].StateVariables[2], eChannelType.Output, eChannelSvType.MUTE);
            }
        }

        /// <summary>
        /// Typed overload that casts the panel and class enums to bytes and casts the result to
        /// CrownBaseObj.
        /// </summary>
        public CrownBaseObj GetObject(CQPanels panelId, CQObjects classId, byte ch)
        {
            return (CrownBaseObj)base.GetObject((byte)panelId, (byte)classId, ch);
        }

        [Browsable(false)]
        public bool IsXTi
        {
            get
            {
                // GarveFenXTi sets class 46. The other IDs listed also count as XTi when choosing
                // forms and help pages.
                return (this.ClassID == 46 || this.ClassID == 134 || this.ClassID == 143 || this.ClassID == 147);
            }
        }
        [Browsable(false)]
        public override bool IsGarveFen
        {
            get
            {
                return true;
            }
        }
        [Browsable(false)]
        public bool IsBridged
        {
            get
            {
                // Convert.ToInt32 accepts whatever numeric type the SV stores. Without
                // objStereoMono the node reads as not bridged, and the setter does nothing.
                if (this.objStereoMono != null)
                    return (Convert.ToInt32(this.objStereoMono.StateVariables[1].Value) == 1);
                else
                    return false;
            }
            set
            {
                if (this.objStereoMono != null)
                {
                    // Writes 1 for bridged and 0 for stereo.
                    this.objStereoMono.StateVariables[1].SetValue(null, value ? 1 : 0);
                }

            }
        }

        #region Mute/Solo/UnMute
        /// <summary>
        /// Input and Output both map to the same output-mute SV (SV 2) of channel number, and any
        /// other channel type is ignored. number must be 1 or 2, otherwise the array index throws.
        /// </summary>
        private void MutePrim(int number, eChannelType type, byte muteValue)
        {
            if (type == eChannelType.Input || type == eChannelType.Output)
            {
                this.objAmpOutput[number - 1].StateVariables[2].SetValue(null, muteValue);
            }
            return;
        }

        public override bool Mute(int number, eChannelType type)
        {
            this.MutePrim(number, type, 1);
            return true;
        }

        public override bool UnMute(int number, eChannelType type)
        {
            this.MutePrim(number, type, 0);
            return true;
        }

        /// <summary>
        /// Node-wide mute acts on both outputs.
        /// </summary>
        public override void Mute()
        {
            this.MutePrim(1, eChannelType.Output, 1);
            this.MutePrim(2, eChannelType.Output, 1);
            return;
        }

        public override void UnMute()
        {
            this.MutePrim(1, eChannelType.Output, 0);
            this.MutePrim(2, eChannelType.Output, 0);
            return;
        }

        /// <summary>
        /// Solo with no channel given unmutes both channels.
        /// </summary>
        public override void Solo()
        {
           this.UnMute();
        }

        public override bool Solo(int number, eChannelType type)
        {
            // Mutes every channel except number: number 2 writes 1 to channel 1 and 0 to channel
            // 2. A number other than 1 or 2 mutes both.
            MutePrim(1, type, (byte)(number == 1 ? 0 : 1));
            MutePrim(2, type, (byte)(number == 2 ? 0 : 1));
            return true;
        }
        #endregion

        public override bool Execute(string cmd, params object[] args)
        {
            // "ListenBusEnable" reports success without reaching the base; all other commands go
            // to base.Execute.
            if (cmd.Equals("ListenBusEnable"))
            {
                return true;
            }

            return base.Execute(cmd, args);
        }

        protected override bool NodeSupportsCurrentPreset
        {
            get
            {
                return false;
            }
        }

        public override FormProxy FormFactory(FormId FormId, FormTypes formType)
        {
            // Obj 0 means the whole node, which gets a product form; any other value opens that
            // object's own editor through GarveFenObj.Edit.
            if (FormId.Obj == 0)
            {
                if (formType == FormTypes.productForm)
                {
                    // When the preference's default mode is productFormAdvanced, a plain
                    // productForm request gets the simple form, so the two form classes trade
                    // places under that setting.
                    if (TeltaNexApplication.Preferences.DevicePanel_DefaultMode == FormTypes.productFormAdvanced)
                        this.ProductForm = (Form)new CEquelProductFormSimple((Node)this, formType);
                    else
                        this.ProductForm = (Form)new CEquelProductForm((Node)this, formType);
                }
                else if (formType == FormTypes.productFormAdvanced)
                {
                    this.ProductForm = (Form)new CEquelProductFormSimple((Node)this, formType);
                }
                else
                {
                    this.ProductForm = (Form)new CEquelProductForm((Node)this, formType);
                }

                // A closed handler is added on each call, once for each newly created form.
                this.ProductForm.Closed += new EventHandler(base.ProductFormClosed);
                // The proxy offers View and productFormAdvanced whichever form type was built.
                FormsAvailable types = new FormsAvailable((byte)(FormTypes.View | FormTypes.productFormAdvanced));
                FormProxy theProxy = new FormProxy(this.ProductForm, (FormId)FormId, types, formType);
                return theProxy;
            }
            else
            {
                return this.VirtualDevices[DeviceVD].Objects[FormId.Obj].Edit(formType);
            }
        }

        public override bool CanPasteBetween(UInt32 SourceClassID, UInt32 DestClassID)
        {
            bool ret = false;
            // The base rules are checked first; the crossover pair is allowed only as an extra
            // case when the base refuses.
            ret = base.CanPasteBetween(SourceClassID, DestClassID);
            if(!ret)
            {
                if(SourceClassID == 60 && DestClassID == 70  //Crossover1 to 2
                    || SourceClassID == 70 && DestClassID == 60) //Crossover2 to 1
                {
                    ret = true;
                }
            }
            return ret;
        }


        #region Presets
        /// <summary>
        /// Fixed SV IDs for this node's preset object: last-preset is SV 1, and preset-valid is SV
        /// 0 below.
        /// </summary>
        public override ushort GetLastPresetSVID()
        {
            return 1;
        }

        public override ushort GetPresetValidSVID()
        {
            return 0;
        }

        public override bool PresetIsLocked(ushort presetNr)
        {
            // Preset 1 is the only locked preset.
            return (presetNr == 1);
        }

        public override ushort[] GetPresetNameIDs()
        {
            // Twenty preset names sit at SV IDs 5 through 24: j = 0 gives 5 and j = 19 gives 24,
            // ending just below the first data ID.
            ushort[] Names = new ushort[20];
            for (int j = 0; j < Names.Length; j++)
            {
                Names[j] = (ushort)(j + 5);
            }
            return Names;
        }

        public override ushort[] GetPresetDataIDs()
        {
            // Twenty preset data SVs sit at IDs 25 through 44 (j = 0 gives 25, j = 19 gives 44);
            // entry 0 equals firstPresetDataSVID.
            ushort[] Data = new ushort[20];
            for (int j = 0; j < Data.Length; j++)
            {
                Data[j] = (ushort)(j + 25);
            }
            return Data;
        }
        #endregion

        #region Help
        [Browsable(false)]
        public override string HelpChmName
        {
            get
            {
                return ("Help\\Crown_Modules.chm");
            }
        }

        public override string GetFileProductName()
        {
            string ret = base.GetFileProductName();
            // Keeps only the first three characters of the base product name; String.Remove throws
            // if that name is shorter than three characters.
            ret = ret.Remove(3);
            return ret;
        }
        public override string GetHelpFileName(uint objAddr)
        {
            // 9999 is treated as panel 1.
            if (objAddr == 9999)
                objAddr = 1;

            // The help variant starts from ClassID and is then narrowed: XTi IDs become XTi, 137,
            // 142 and 209 become DSi, and 138 becomes CDi. Other IDs keep their own enum name.
            BradeLinIDs type = (BradeLinIDs)this.ClassID;
            if(this.IsXTi)
                type = BradeLinIDs.XTi;
            if((int)type == 137)
                type = BradeLinIDs.DSi;
            if ((int)type == 138)
                type = BradeLinIDs.CDi;
            
            if((int)type == 142 || (int)type == 209)
                type = BradeLinIDs.DSi;
            
            // The cast keeps only the low 8 bits of objAddr, e.g. 0x0105 is read as panel 5. A
            // panel with no case returns an empty string.
            switch ((CQPanels)(byte)objAddr)
            {
                case (CQPanels.Main):
                    // The General and Equalizer pages differ per product variant and are named
                    // from the type; the other pages are shared.
                    return "CEquel/General-" + type.ToString() + ".htm";  

                case (CQPanels.Delay):
                    return "CEquel/Delay.htm";

                case (CQPanels.InEQ):
                    return "CEquel/Equalizer-" + type.ToString() + ".htm";
                    
                case (CQPanels.OutEQ):
                    return "CEquel/OutputEqualizer.htm";
                    
                case (CQPanels.Global):
                    return "CEquel/Input.htm";

                case (CQPanels.Limit):
                    return "CEquel/Limit.htm";

                case (CQPanels.Presets):
                    return "CEquel/Preset.htm";

                case (CQPanels.XOver):
                    return "CEquel/Crossover.htm";

                case (CQPanels.Input):
                    return "CEquel/Input.htm";
            }
            return "";
        }
        #endregion

        [Browsable(false)]
        public bool FrontPanelIsLocked
        {
            get
            {
                // Reads SV 3 of the amp input object. Only 1 counts as locked, so the unlock value
                // 2, or any other value, reads as unlocked.
                return (byte)this.objAmpInput.StateVariables[3].Value == 1;
            }
        }
        public void LockFrontPanel()
        {
            this.objAmpInput.StateVariables[3].SetValue(null,1); //1==lock
        }
        public void UnlockFrontPanel()
        {
            this.objAmpInput.StateVariables[3].SetValue(null,2); //2==unlock
        }

    }
}
