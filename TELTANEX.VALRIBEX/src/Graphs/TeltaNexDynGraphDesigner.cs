/*
 * Design-time support that turns on drag and drop when created. After the base filtering runs, it
 * removes from the designer's property set every name the designed control lists as hidden. When
 * the application reports it is running in CodeDom, it uses the control's factory-hidden list
 * instead.
 */
using System.Collections;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Graphs
{
    public class TeltaNexDynGraphDesigner : TeltaNexBaseDesigner
	{
		public TeltaNexDynGraphDesigner()
		{
			this.EnableDragDrop(true);
		}

		/// <summary>
		/// removes the control's hidden properties, or its factory
		/// hidden properties when running in CodeDom
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);
            // The designed control must implement IHiddenProperties, because the as-cast gives
            // null otherwise.
            IHiddenProperties control = Control as IHiddenProperties;

            if (!TeltaNexApplication.InCodeDom)
            {
                foreach (string s in control.HiddenProperties)
                {
                    properties.Remove(s);
                }
            }
            else
            {
                foreach (string s in control.FactoryHiddenProperties)
                {
                    properties.Remove(s);
                }
            }
					
		}
	}
}
