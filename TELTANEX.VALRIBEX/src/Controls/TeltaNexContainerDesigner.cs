/*
 * Designer for container controls that hides properties from the property grid after the base
 * filtering runs, picking the control's HiddenProperties list or its FactoryHiddenProperties list
 * by the TeltaNexApplication.InCodeDom flag.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Collections;

using TELTANEX.VALRIBEX.Storage;
using System.ComponentModel.Design;
using TELTANEX.VALRIBEX.TeltaNexApp;



namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Summary description for TeltaNexContainerDesigner.
	/// </summary>
	public class TeltaNexContainerDesigner: ParentControlDesigner
	{
		public TeltaNexContainerDesigner()
		{
		}
		protected override void PostFilterProperties(IDictionary properties) 
		{
			base.PostFilterProperties(properties);
			// The designed control must implement IHiddenProperties, or this cast throws.
			IHiddenProperties obj = (IHiddenProperties) Control;
			if(!TeltaNexApplication.InCodeDom)
			{
				foreach(string prop in  obj.HiddenProperties)
				{
					properties.Remove(prop);
				}
			}
			else
			{
				foreach(string prop in  obj.FactoryHiddenProperties)
				{
					properties.Remove(prop);
				}
			}

		}
	}
}
