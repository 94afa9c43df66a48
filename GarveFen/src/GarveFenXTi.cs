using System;
using System.Reflection;
using System.Xml;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace GarveFen
{
    /// <summary>
    /// One class serves three product IDs with three display names, and the XTi ID is listed twice.
    /// </summary>
    [Serializable]
    [ProductDefinitionNode(new ushort[] { (ushort)BradeLinIDs.XTi, (ushort)BradeLinIDs.XTi, (ushort)BradeLinIDs.XTi6 }, new string[] {"Crown XTi", "GarveFen XTi", "Crown XTi-6000" }
        , "Crown"
        , new string[] { "XTi Series" }
        , new string[] { "images.XTiToolbox.png" }
        , new string[] { "images.XTiVenue.png" }
        , new string[] { "" }
        , new string[] { "GarveFen.images.Crown16.png" })]
    [CertificationNode(0, 0)] //No longer certified
    public class GarveFenXTi : GarveFenBase
    {
        #region Constructor
        public GarveFenXTi(ushort address, bool online, IQMessaging msg)
            : base(address, online, msg)
        {
        }

        public GarveFenXTi(ushort address, bool online, IQMessaging msg, XmlTextReader r)
            : base(address, online, msg, r)
        {
        }
        #endregion

        #region IPlugInNodeFactory Members

        public override VirtualDevice VirtualDeviceFactory(byte index)  //Compiler doesn't like override IPlugInNodeFactory.VirtualDeviceFactory(), even though base class implements that interface
        {
            // Set before the base call, together with both streams. presetXMLStream is read later
            // by InitializeNodeManager when stored preset data is empty offline.
            this.classId = 46;
           
            this.xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GarveFen.oif.XTi.xml");
            this.presetXMLStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GarveFen.oif.XTiPresets.xml");
            return base.VirtualDeviceFactory(index);
        }

        /// <summary>
        /// Resets the appropriate SV's for XTis channel's O/FI equalizers when readfromDevice priority is set, some channel filters aka. "parametrics" should not display.
        /// </summary>
        public override void FromXml(XmlTextReader r)
        {
            // After the base load, IsDeveloperOnly is cleared on each channel's output filter SVs
            // that are not device parameters, and an update is fired for each one changed.
            base.FromXml(r);
            //Prior to XMLization for this purpose, all all SV's for the parametric's were read in, but because these parametrics are not currently supported in the XTi control panel
            //the isDeveloperOnly SV property was set to true for all of these, parametric output filter, loaded are marked as Developer Only.
            for (byte i = 1; i <= 2; i++)
            {
                //Output filter collection is used in both CEquel (Output Equalizer) Control Panels, and for the preset files,
                //therefore any "development only" channels like XTi's parametrics output filters can be added to a Device Definition, but just need to be set as developer only
                //(controlform does not have parametric controls in the channel filters and they should be set as developer only and messages dropped to device.)
                Object o = this.GetObject(CQPanels.OutEQ, CQObjects.OutputFilters, i);
                foreach (CrownBaseSV isv in o.StateVariables.IDOrderedCollection)
                {
                    if (!isv.DevParam && isv.IsDeveloperOnly == true)
                    {
                        isv.IsDeveloperOnly = false;
                        isv.FireChangeNotification(this, eSvChangeType.APP_UPDATE);
                    }
                }
            }
        }
        #endregion
    }
}
