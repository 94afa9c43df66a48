using System.Windows.Forms.Design;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Designer that pins a control in place on the design surface while its TeltaNexLocked flag is
	/// set.
	/// </summary>
	public class TeltaNexLinkLabelDesigner : ControlDesigner
	{
		private TeltaNexPanelLink _designerCtrl;

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			// Stays null when the component is not a TeltaNexPanelLink, in which case the base
			// selection rules always apply.
			_designerCtrl= component as TeltaNexPanelLink;
		}

		public override SelectionRules SelectionRules	
		{
			get	
			{
				// don't allow resizing of locked controls
				if (_designerCtrl != null && _designerCtrl.TeltaNexLocked )
					return SelectionRules.Locked;
				return base.SelectionRules;
			}
		}
	}
}
