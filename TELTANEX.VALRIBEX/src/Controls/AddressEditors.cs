using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls.APSE;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls;


namespace TELTANEX.VALRIBEX.Controls
{
	#region AddressEditor

	/// <summary>
	/// Property-grid editor that opens the APS editor dialog to assign state variable items to a
	/// single control.
	/// </summary>
	public class AddressEditor : System.Drawing.Design.UITypeEditor
	{
		private IWindowsFormsEditorService edSrv = null;
	
		/// <summary>
		/// Gets editor style, basically if a button is to be displayed
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Display a button
			if(context.Instance is System.Array)
			{
				// No button is offered when the grid is showing several selected objects at once,
				// so multi-select editing is blocked.
				return System.Drawing.Design.UITypeEditorEditStyle.None;
			}
			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
			// Any null context, provider or value returns the value unchanged, so the grid keeps
			// the current items.
			if ((context != null) && (provider != null) && (value != null))
            {
				edSrv = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
				// Without the editor service no modal dialog can be shown, so the value passes
				// through untouched.
				if (edSrv == null) return value;
                // So lets figure what type of control this is
				TeltaNexSVControl svCtrl = (TeltaNexSVControl)value;
				// Children of a widget panel get their assignments through the panel, so editing
				// them here is refused.
				if (svCtrl.Parent != null && svCtrl.Parent is TeltaNexWidgetPanel)
				{
					MessageBox.Show("Controls on a Widget Panel must be configured using the Assignments property of the widget panel", "Invalid Assignment");
					return value;
				}
				DoGenericControlEdit(svCtrl);
			}
			return value;
        }
			

		/// <summary>
		/// Items are written back only on OK. Cancelling leaves the control as it was.
		/// </summary>
		private void DoGenericControlEdit(TeltaNexSVControl svCtrl)
		{
			APSEditor apsEditor = new APSEditor(false);
			// The old array is held so undo and the change notification can report the value
			// before the edit.
			StateVariableItem[] oldItems = svCtrl.StateVariableItems;
			apsEditor.StateVariableItems = oldItems;
			apsEditor.ControlType = svCtrl.ControlType;
			apsEditor.SVControlToEdit = svCtrl;
			apsEditor.StartPosition = FormStartPosition.CenterParent;

			apsEditor.StartPosition = FormStartPosition.CenterParent;
			
			if(edSrv.ShowDialog(apsEditor) == DialogResult.OK)
			{
				svCtrl.StateVariableItems = apsEditor.StateVariableItems;

				// Add Undo/Redo support for runtime
				if (!svCtrl.InDevStudioMode)
				{
					// Undo and grid refresh only run outside dev studio mode, where the control's
					// container is expected to be an IDesignerHost offering the undo service.
					IDesignerHost host = (IDesignerHost)svCtrl.Container;
					IUndoControl undoCtrl = (IUndoControl)host.GetService(typeof(IUndoControl));
					undoCtrl.CreatePropertyChangedAction(svCtrl, "State Variable Items", oldItems, apsEditor.StateVariableItems);

					// Fire manual propertychanged events for the grid to update itself.
					IComponentChangeService cngSvc = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
					Type type = svCtrl.GetType();                        
					PropertyDescriptorCollection props = TypeDescriptor.GetProperties(type);
                    
					PropertyDescriptor property = props.Find("StateVariableItems", false);
					if (property != null)
					{                                
						// Changing must be raised before Changed so listeners see a matched pair
						// and the grid redraws the property.
						cngSvc.OnComponentChanging(svCtrl, property);  
						cngSvc.OnComponentChanged(svCtrl, property, oldItems, apsEditor.StateVariableItems);
					}
					// Marks the document as modified so the edit is saved.
					TeltaNexStorage.IsDirty = true;
				}
			}
			// The dialog is disposed only after its StateVariableItems have been read above.
			apsEditor.Dispose();
		}
	}

	#region StringArrayConverter
	/// <summary>
	/// Converter - this guy gets data from the array to the designer
	/// </summary>
	public class StringArrayConverter : TypeConverter
	{
		/// <summary>
		/// Convert what's in the array to a string and return the string
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
		{
			// Just want to return a string
			if(sourceType == typeof(string))
			{
				return true;
			}
			// Any type other than string falls through to the base class.
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Show results....
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context,	System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if(destinationType == typeof(string))
			{
				try
				{
					// A value that is not a string array makes the cast throw, and the catch turns
					// that into an empty string.
					string[] arr = (string[])value;	// cast to our array of strings
					if(arr.Length < 1)
					{
						return string.Empty;
					}
					if(arr.Length == 1)
					{
						return arr[0];
					}
					// More than one entry is shown as the first plus a marker, e.g. {"A","B","C"}
					// gives "A [...]".
					return (arr[0] + " [...]");
				}
				catch(Exception)
				{
					return string.Empty;
				}
			}
			else
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
	#endregion
	#endregion
}
