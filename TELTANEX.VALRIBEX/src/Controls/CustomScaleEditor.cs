using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Modal editor for a control's custom ticks. The edited value is the control itself, which
	/// must be both a TeltaNexSVControl and an ICustomScale, or the casts throw.
	/// </summary>
	public class CustomScaleEditor : UITypeEditor
	{
		IWindowsFormsEditorService edSrv = null;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// A multi-selection arrives as an array, and no edit button is offered for it.
			if(context.Instance is System.Array)
			{
				return UITypeEditorEditStyle.None;
			}
			else
			{
				return UITypeEditorEditStyle.Modal;
			}
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if ((context != null) && (provider != null) && (value != null))
			{
				edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSrv == null)
					return value;

				EditValueBody(value, edSrv);
			}

			// The same object is always returned, because changes are made in place on the
			// control.
			return value;
		}

		/// <summary>
		/// Checks whether the control is a child of an TeltaNexWidgetPanel
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		private bool IsParentWidgetPanel(Control control)
		{
			// A CustomControlPanel ends the upward search, so a control inside one counts as
			// outside a widget panel even if one lies further up.
			if (control.Parent is TeltaNexWidgetPanel)
				return true;
			else if (control.Parent is CustomControlPanel)
			{
				return false; 
			}
			else if(control.Parent != null && IsParentWidgetPanel(control.Parent))
			{
				// The parent was neither an TeltaNexWidgetPanel nor an
				// TeltaNexWidgetPanel child, but there is an TeltaNexWidgetPanel
				// somewhere in the ancestry of the control.
				return true;
			}//if

			return false;
		}//IsParentWidgetPanel

		/// <summary>
		/// Used to show a scale editor form.
		/// </summary>
		/// <param name="value">CustomScale Member</param>
		/// <param name="edSrv">The service used to show the form.</param>
		public void EditValueBody(object value, IWindowsFormsEditorService edSrv)
		{
			TeltaNexSVControl control = (TeltaNexSVControl)value;
			ICustomScale customScale = (ICustomScale)value;

			// Custom ticks are disabled in DevStudio mode
			if(control.InDevStudioMode)
			{
				MessageBox.Show("Use the StateVariable UnitTics to define ticks",
								"CustomScale not available in DevStudio mode");
				return;
			}

			StateVariable SV = control.GetPrimarySV();

			if(IsParentWidgetPanel((TeltaNexSVControl)control))
			{
				string controlName = control.Name;
				MessageBox.Show("Modification to the Custom Ticks for "+controlName
					+" is not allowed while the control is in a Widget Panel.",
					"Custom Tick Assignment");
				return;
			}

			if(SV == null)
			{
				MessageBox.Show("Must set parameter first.");
				return;
			}//if

			ScaleEditorForm form = new ScaleEditorForm();

			form.StartPosition = FormStartPosition.CenterParent;
			form.ScaleMode = customScale.ScaleMode;
			form.DefaultSV = SV;
			form.DefaultUnit = control.SVUnits;
			form.DefaultFormat = control.Format;

			// SVMin and SVMax are unit strings, converted with the parameter's own conversion.
			form.MinValue = SV.UnitStringToValue(customScale.SVMin);
			form.MaxValue = SV.UnitStringToValue(customScale.SVMax);
			form.DefaultValues = customScale.DefaultTickData;

			// Read before the dialog runs, then passed as the old value of the undo action.
			TickData[] copiedValues = customScale.TickData;

			// Only these two modes carry their own ticks into the form.
			if(customScale.ScaleMode == CustomScaleMode.RealValues
				|| customScale.ScaleMode == CustomScaleMode.Arbitrary)
				form.WorkingValues = (TickData[])(copiedValues);

			DialogResult formResult = DialogResult.Cancel;

			if(edSrv != null)
				formResult = edSrv.ShowDialog(form);
			else
				formResult = form.ShowDialog();

			if(formResult == DialogResult.OK)
			{
				customScale.ScaleMode = form.ScaleMode;

				// Any other mode resets the ticks to the defaults.
				if(customScale.ScaleMode == CustomScaleMode.RealValues
					|| customScale.ScaleMode == CustomScaleMode.Arbitrary)
					customScale.TickData = form.WorkingValues;
				else
					customScale.TickData = customScale.DefaultTickData;

				if(!control.InDevStudioMode)
				{
					// The control's Container must be an IDesignerHost offering IUndoControl, or
					// this throws.
					IDesignerHost host = (IDesignerHost)control.Container;
					IUndoControl undo = (IUndoControl)host.GetService(typeof(IUndoControl));
					undo.CreatePropertyChangedAction(control, "TickData",
						copiedValues, customScale.TickData);
					TeltaNexStorage.IsDirty = true;
				}//if
			}//if
		}//EditValueBody
	}//CustomScaleEditor
}
