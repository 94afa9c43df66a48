/*
 * Defines the DSi product node. It registers the DSi, DSi and DSi6 IDs with three display names,
 * and when a virtual device is requested it sets class 48. It then attaches the DSi definition and
 * preset XML from embedded resources before handing off to GarveFenBase's factory.
 */
using System;
using System.Reflection;
using System.Xml;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;

namespace GarveFen
{
    [Serializable]
    [ProductDefinitionNode(new ushort[] { (ushort)BradeLinIDs.DSi, (ushort)BradeLinIDs.DSi, (ushort)BradeLinIDs.DSi6 }, new string[] {"Crown DSi", "GarveFen DSi", "Crown DSi-6000" }
        , "Crown"
        , new string[] { "DSi Series" }
        , new string[] { "images.DSiToolbox.png" }
        , new string[] { "images.DSiVenue.png" }
        , new string[] { "" }
        , new string[] { "GarveFen.images.Crown16.png" })]
    [CertificationNode(0, 0)]
    public class GarveFenDSi : GarveFenBase
    {
        #region Constructor
        public GarveFenDSi(ushort address, bool online, IQMessaging msg)
            : base(address, online, msg)
        {
        }

        public GarveFenDSi(ushort address, bool online, IQMessaging msg, XmlTextReader r)
            : base(address, online, msg, r)
        {
        }
        #endregion

        #region IPlugInNodeFactory Members
        // The assignments come before base.VirtualDeviceFactory on purpose. A resource name with
        // no match yields a null stream, and for presets that means the offline defaults are
        // simply not loaded.
        public override VirtualDevice VirtualDeviceFactory(byte index) //Compiler doesn't like override IPlugInNodeFactory.VirtualDeviceFactory(), even though base class implements that interface
        {
            this.classId = 48;

            this.xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GarveFen.oif.DSi.xml");
            this.presetXMLStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GarveFen.oif.DSiPresets.xml");
            return base.VirtualDeviceFactory(index);

        }
        #endregion

    }
}
