/*
 * Shows a TeltaNexPanel in a property grid and edits it there. PanelInfoConverter turns the panel
 * into a read-only summary string and refuses all string input. PanelInfoEditor opens a modal
 * ControlInfoForm bound to the panel, but only for a single selected object.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls {
  public class PanelInfoConverter : TypeConverter {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      // Rejecting string sources keeps the grid from treating the summary text as editable input.
      if (sourceType == typeof(string)) return false;
      return base.CanConvertFrom(context, sourceType);
    }
    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
      if (value is string) return null;
      return base.ConvertFrom(context, culture, value);
    }
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
      if (destinationType == typeof(string)) {
        // The cast assumes the value is a TeltaNexPanel; any other type throws here.
        TeltaNexPanel panel = (TeltaNexPanel)value;
        // A panel with HappyClassName "Panel Preset Bar" and CtrlName "P1" displays as: Panel
        // Preset Bar : "P1".
        return string.Format("{0} : \"{1}\"", panel.HappyClassName, panel.CtrlName);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }

  public class PanelInfoEditor : System.Drawing.Design.UITypeEditor {
    private IWindowsFormsEditorService edSrv;

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      // When several objects are selected, the instance is an array, so no edit button is offered.
      if (context.Instance is Array) return UITypeEditorEditStyle.None;
      else return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      if (context != null && provider != null) {
        if (value != null) {
          edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
          // Without the dialog service there is nowhere to show the form, so the value is returned
          // unchanged.
          if (edSrv == null) {
            return value;
          }
          else {
            ControlInfoForm editControlInfoForm = new ControlInfoForm();
            editControlInfoForm.TheControl = (TeltaNexPanel)value;
            editControlInfoForm.StartPosition = FormStartPosition.CenterParent;
            // The form edits the panel object directly, so the same reference is returned below.
            edSrv.ShowDialog(editControlInfoForm);
          }
        }
      }
      return value;
    }
  }
}
