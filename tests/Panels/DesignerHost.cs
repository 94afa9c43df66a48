using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// The main window's part in the panel designer, as the tests need it: it opens panels in
    /// designer windows, shows the designer's selection in a property grid and keeps the venue's
    /// changed flag.
    /// </summary>
    public sealed class DesignerHost : ISupportCustomPanels, ISimpleApplication
    {
        public readonly List<ControlPanelForm> Open = new List<ControlPanelForm>();
        public readonly HostPropertyGrid Grid = new HostPropertyGrid();

        public bool IsDirty { get; set; }

        public ControlPanelForm LoadPanelInDesigner(CustomControlPanel panel, bool activate)
        {
            ControlPanelForm designer = new ControlPanelForm(panel, false);
            designer.PropertyEditor = Grid;
            designer.SimpleApplication = this;
            designer.Show();
            designer.OnSetPanelFocus();
            Application.DoEvents();
            Open.Add(designer);
            return designer;
        }

        public void SelectTabbedPane(ControlPanelForm form)
        {
            form.Activate();
        }

        public void CloseDesigner(FormId formId)
        {
            foreach (ControlPanelForm designer in Open.ToArray())
            {
                if (designer.CustomForm.FormId.Equals(formId))
                {
                    designer.Close();
                    Open.Remove(designer);
                }
            }
        }

        public void CloseAll()
        {
            foreach (ControlPanelForm designer in Open)
            {
                designer.Close();
                designer.Dispose();
            }
            Open.Clear();
        }
    }

    /// <summary>
    /// The host's property grid.
    /// </summary>
    public sealed class HostPropertyGrid : PropertyGrid, IHProPropertyGrid
    {
        public event MultiPropertyChangedEventHandler MultiPropertyValueChanged;

        public void RefreshProperty(object component)
        {
            Refresh();
        }
    }
}
