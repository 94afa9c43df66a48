using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;

using CrownControlLibrary;
using GarveFen;

namespace PrineRio
{
    /// <summary>
    /// The product IDs and names are parallel arrays matched by position: 143 goes with the first
    /// two names and 147 with the last two.
    /// </summary>
    [Serializable]
    [CertificationNode(filterDevice: 0, filterSoftware: 0)]
    [ProductDefinitionNode(
        productIDs: new ushort[4] { 143, 143, 147, 147 },
        productNames: new string[4] { "Crown XTi 2.0", "Crown XTi 2", "Crown XTi-6000 2.0", "Crown XTi-6002" },
        manufacturerText: "Crown",
        prodModelNames: new string[1] { "XTi 2 Series" },
        toolboxIconPath: new string[1] { @"images.Crown XTi 2 Series Toolbox.png" },
        onlineIconPath: new string[1] { @"images.Crown XTi 2 Series.png" },
        productImagePath: new string[1] { @"images.Crown XTi 2 Series.png" },
        embedManufacturerImagePath: new string[1] { @"PrineRio.images.Crown16.png" })]
    public class PrineRio : GarveFenBase
    {
        #region XTi Specific
        /// <summary>
        /// Emulated Online Parameter
        /// </summary>
        private byte lastModelID = 4;
        #endregion

        #region Constructors
        public PrineRio(ushort address, bool online, IQMessaging msg)
            : base(address, online, msg)
        {
        }

        public PrineRio(ushort address, bool online, IQMessaging msg, XmlTextReader r)
            : base(address, online, msg, r)
        {
        }
        #endregion


        /// <summary>
        /// Creates instances of CrownBaseObj derived classes.  This function is only called by
        /// CrownBaseNode derived classes!
        /// </summary>
        /// <param name="classid">The classid of the object to be instantiated.</param>
        /// <param name="address">The device rear-panel address of the Object to be instantiated.</param>
        /// <param name="parent">The parent node (this).</param>
        /// <returns>The CrownBaseObj derived object that was instantiated.</returns>
        public override CrownBaseObj CreateCrownObject(ushort classid, uint address, object parent)
        {
            // Every object in the node becomes a PrineRioObj, whatever its class ID.
            return new PrineRioObj(classid,address,parent);
        }
        
        /// <summary>
        /// Overridden in Product Classes to provide specific association between CD types and
        /// stateVariables.  Force the identifier to be consistent throughout the system.
        /// </summary>
        public override void InitializeNodeManager(bool online)
        {
            // Set before the base call so the value is already in place during base
            // initialization. 55 is also the first ID returned by GetPresetDataIDs.
            this.firstPresetDataSVID = 55;
            base.InitializeNodeManager(online);

            this.objAmpGlobal.StateVariables[3].UnitType = eSvUnits.VOLTAGE;
            this.objAmpGlobal.StateVariables[4].UnitType = eSvUnits.CURRENT;

            // The two limiter objects use indices 0 and 1. The unit types follow the buddy roles
            // set in PrineRioObj: SV 1 is release and SV 2 is hold time, both TIME. SV 0 is shown
            // in dB and can also be switched to dBu or the model-based unit.
            for (int i = 0; i < 2; i++)
            {
                this.objLimiter[i].StateVariables[0].UnitType = eSvUnits.DB;
                this.objLimiter[i].StateVariables[0].UnitsSet = eSvUnits.DB | eSvUnits.DBU | eSvUnits.DBLAP_MODEL;
                this.objLimiter[i].StateVariables[1].UnitType = eSvUnits.TIME;
                this.objLimiter[i].StateVariables[2].UnitType = eSvUnits.TIME;
            }

            // SV 1 holds the model name and SV 6 the model ID. A name change drives the ID, and
            // the offline handler reverts direct edits of the ID.
            this.objAmpGlobal.StateVariables[1].SvChanged += new SvChangeHandler(ModelNameSvChanged);
            this.objAmpGlobal.StateVariables[6].SvChanged += new SvChangeHandler(ModelNameOfflineSvChanged);
        }

        /// <summary>
        /// Update the Model ID SV based on changes to the Model Name
        /// </summary>
        private void ModelNameSvChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
            //value
            if (type == eSvChangeType.Value)
            {
                string val = (string)sv.Value;

                // The first matching substring wins: 1002 gives 0, 2002 gives 1, 4002 gives 2 and
                // 6002 gives 3. A name with none of them leaves SV 6 as it was. The writes pass a
                // null sender, so the offline handler ignores them.
                if (val.Contains("1002"))
                {
                    this.objAmpGlobal.StateVariables[6].SetValue(null, 0);
                }
                else if (val.Contains("2002"))
                {
                    this.objAmpGlobal.StateVariables[6].SetValue(null, 1);
                }
                else if (val.Contains("4002"))
                {
                    this.objAmpGlobal.StateVariables[6].SetValue(null, 2);
                }
                else if (val.Contains("6002"))
                {
                    this.objAmpGlobal.StateVariables[6].SetValue(null, 3);
                }

                //save it off to track during off-line
                if (val.Length > 0)
                {
                    this.lastModelID = (byte)this.objAmpGlobal.StateVariables[6].Value;
                }
            }
        }

        /// <summary>
        /// During Offline Configuration, if the user changes the device model identifier, reset the
        /// name back to what it was before the id was changed.
        /// </summary>
        private void ModelNameOfflineSvChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
            // Only changes with a sender are reverted. Writes from this class pass null, so
            // resetting the ID cannot trigger another reset.
            if ((type == eSvChangeType.Value) && (Sender != null))
            {
                // lastModelID starts at 4, outside the valid 0–3 range. Until a model name has
                // been seen, changes to the ID are kept.
                if(lastModelID < 4)
                {
                    this.objAmpGlobal.StateVariables[6].SetValue(null, lastModelID);
                }
            }
        }

        /// <summary>
        /// Creates a new virtual device, including vd object and appropriate form (based on index passed in)
        /// </summary>
        /// <param name="index">zero-based, the virtual device index to create, as found in the "XTi.xml" file.</param>
        /// <returns>a reference to the newly-created vd object</returns>
        public override VirtualDevice VirtualDeviceFactory(byte index)
        {
            //setup general class id
            classId = 143;

            //setup the access streams
            xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PrineRio.oif.XTi.xml");
            // The class ID and both resource streams are set before the base factory runs. The
            // class ID is 143 for every index.
            presetXMLStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PrineRio.oif.XTiPresets.xml");

            return base.VirtualDeviceFactory(index);
        }
        /// <summary>
        /// Creates the proper form, based on node and forms request type
        /// </summary>
        /// <param name="FormId">the identifier of the form that is being created</param>
        /// <param name="formType">the type of form to be created</param>
        /// <returns>a reference to a formProxy object</returns>
        public override FormProxy FormFactory(FormId FormId, FormTypes formType)
        {
            FormsAvailable formsAvailable;
            uint iObj = FormId.Obj;

            // for the indicated object, if a form is open create a proxy object
            if (iObj == 0)
            {
                // this identifies a need for the CrownXTiProductForm
                if (formType == FormTypes.CrownProductDefault)
                {
                    // bring up the default form preference
                    if (TeltaNexApplication.Preferences.DevicePanel_DefaultMode == FormTypes.CrownLevelsAndClipsQuickView)
                    {
                        // When the default product form is requested, the user's panel preference
                        // chooses between the quick-view form and the full form.
                        this.ProductForm = new XTi2ProductFormSimple(this, formType);
                    }
                    else
                    {
                        this.ProductForm = new XTi2ProductForm(this, formType);
                    }
                }
                else if (formType == FormTypes.CrownLevelsAndClipsQuickView)
                {
                    this.ProductForm = new XTi2ProductFormSimple(this, formType);
                }
                else
                {
                    this.ProductForm = new XTi2ProductForm(this, formType);
                }

                ProductForm.Closed += new EventHandler(ProductFormClosed);

                // The same five form types are advertised whichever product form variant was
                // built.
                formsAvailable = new FormsAvailable((byte)(FormTypes.CrownProduct |
                    FormTypes.CrownUtilityMonitor | FormTypes.CrownSoftLimitOnline |
                    FormTypes.CrownPresets | FormTypes.CrownLevelsAndClipsQuickView));

                completeFormProxy = new TELTANEX.VALRIBEX.Storage.FormProxy(ProductForm, FormId, formsAvailable, formType);
                return completeFormProxy;
            }
            else
            {
                // A non-zero Obj is used directly as the index into the device's objects.
                return VirtualDevices[this.DeviceVD].Objects[FormId.Obj].Edit(formType); 
            }
        }

        // Returns SV 1 whenever the global object exists, online or offline. The fixed text is
        // used only when offline with no global object.
        public string ModelName
        {
            get
            {
                //get from cache
                if (this.Online || (this.objAmpGlobal != null))
                {
                    return (string)this.objAmpGlobal.StateVariables[1].Value;
                }
                else
                {
                    return "Crown XTi 2.0 Series";
                }
            }
        }

        #region Preset SV Getters

        // 50 presets. Name IDs are 5 to 54 and data IDs 55 to 104, so preset 49 has name ID 54 and
        // data ID 104.
        public override ushort[] GetPresetNameIDs()
        {
            ushort[] nameIDs = new ushort[50];

            for (int i = 0; i < nameIDs.Length; i++)
            {
                nameIDs[i] = (ushort)(i + 5); //First name ID is 5
            }

            return nameIDs;
        }

        public override ushort[] GetPresetDataIDs()
        {
            ushort[] dataIDs = new ushort[50];

            for (int i = 0; i < dataIDs.Length; i++)
            {
                dataIDs[i] = (ushort)(i + 55); //First preset data ID is 55
            }

            return dataIDs;
        }
        #endregion

        #region Preset File Getters

        public override string GetFileProductName()
        {
            return base.GetFileProductName() + "2";
        }

        public override string GetHelpFileName(uint objAddr)
        {
            // The device address does not always seem to be available.
            // The succeeding code can't deal with that. If it's not
            // available, default to the front panel.
            if (objAddr == 9999)
            {
                objAddr = (uint)GarveFen.CQPanels.INTERNAL;
            }

            // Only the low 8 bits pick the panel, so address 0x1234 is read as panel 0x34. Panels
            // not listed return an empty string.
            GarveFen.CQPanels pan = (GarveFen.CQPanels)(byte)objAddr;

            switch (pan)
            {
                case GarveFen.CQPanels.INTERNAL:
                    return @"XTI_2_Series/Overview.htm";
                case GarveFen.CQPanels.DELAY:
                    return @"XTI_2_Series/Delay.htm";
                case GarveFen.CQPanels.INPUT_EQUALIZE:
                    return @"XTI_2_Series/Input_Equalizer.htm";
                case GarveFen.CQPanels.OUTPUT_EQUALIZE:
                    return @"XTI_2_Series/Output_Equalizer.htm";
                case GarveFen.CQPanels.BRIDGE:
                    return @"XTI_2_Series/Output_Mode_Settings.htm";
                case GarveFen.CQPanels.LIMITER:
                    return @"XTI_2_Series/Limiters.htm";
                case GarveFen.CQPanels.PRESETS:
                    return @"XTI_2_Series/Presets.htm";
                case GarveFen.CQPanels.CROSSOVER:
                    return @"XTI_2_Series/Crossover_Settings_Overview.htm";
                case GarveFen.CQPanels.INPUT_METERS:
                    return @"XTI_2_Series/Input_Settings.htm";
                case GarveFen.CQPanels.SUBHARMONIC_SYNTH:
                    return @"XTI_2_Series/SubHarmonic_Synth_Settings.htm";
                case GarveFen.CQPanels.ADVANCED:
                    return @"XTI_2_Series/Advanced.htm";
                case GarveFen.CQPanels.BASICCONTROL:
                    return @"XTI_2_Series/Basic_Control_Panel.htm";
                default:
                    return "";
            }
        }
        #endregion
    }
}
