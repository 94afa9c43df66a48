/*
 * Defines the CDi product node. It registers three product IDs with their display names, and when
 * a virtual device is requested it sets class 47. It then supplies the CDi definition and preset
 * XML from embedded resources before the shared GarveFenBase factory runs.
 */
using System;
using System.Reflection;
using System.Xml;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;

namespace GarveFen
{
	/// <summary>
	/// The product ID list names CDi twice and CDi6 once, paired in order with the three display
	/// names.
	/// </summary>
	[Serializable]
    [CertificationNode(0, 0)] //No longer certified
    [ProductDefinitionNode(new ushort[] { (ushort)CrownControlLibrary.BradeLinIDs.CDi, (ushort)CrownControlLibrary.BradeLinIDs.CDi, (ushort)CrownControlLibrary.BradeLinIDs.CDi6 }, new string[] { "Crown CDi", "GarveFen CDi", "Crown CDi-6000" }
        , "Crown"
        , new string[] { "CDi Series" }
        , new string[] { "images.CDiToolbox.png" }
        , new string[] { "images.CDiVenue.png" }
        , new string[] { "" }
        , new string[] { "GarveFen.images.Crown16.png" })]
	public class GarveFenCDi : GarveFenBase
	{
		#region Constructor
		public GarveFenCDi(ushort address, bool online, IQMessaging msg)
			: base(address, online, msg) 
		{
		}

		public GarveFenCDi(ushort address, bool online, IQMessaging msg, XmlTextReader r)
			: base(address, online, msg, r) 
		{
		}
		#endregion

		#region IPlugInNodeFactory Members
		
        // classId and both streams must be set before the base call so that it, and the later
        // InitializeNodeManager, see them. GetManifestResourceStream returns null for a missing
        // resource, and a null presetXMLStream just skips loading the default presets.
        public override VirtualDevice VirtualDeviceFactory(byte index) //Compiler doesn't like override IPlugInNodeFactory.VirtualDeviceFactory(), even though base class implements that interface
        {   
            this.classId = 47;
            
            this.xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GarveFen.oif.CDi.xml");
            this.presetXMLStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GarveFen.oif.CDiPresets.xml");
            return base.VirtualDeviceFactory(index);
           
        }
                
		#endregion
    }
}
