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
    /// designer windows, shows the designer's selection in a property grid, keeps the venue's
    /// changed flag and notes the panels it was asked to run.
    /// </summary>
    public sealed class DesignerHost : ISupportCustomPanels, ISimpleApplication, IDisplayPanel, IApplicationPreferences,
        IAdvancedHostForm, ISimpleFormHost
    {
        public readonly List<ControlPanelForm> Open = new List<ControlPanelForm>();
        public readonly HostPropertyGrid Grid = new HostPropertyGrid();
        public readonly List<FormId> Displayed = new List<FormId>();
        private readonly Form _window = new Form();

        public DesignerHost()
        {
            TeltaNexApplication.IDisplayPanel = this;
            TeltaNexApplication.Preferences = this;
            Grid.Dock = DockStyle.Fill;
            _window.Controls.Add(Grid);
            _window.Show();
        }

        public bool RecycleControlPanel { get; set; }
        public bool RecycleDevicePanel { get; set; }
        public FormTypes DevicePanel_DefaultMode { get; set; }
        public bool EnableControlTransparency { get; set; }
        public bool EnableHiQExportParameterClipboards { get; set; }
        public string DefaultStartDirectory { get; set; }

        public void DisplayPanel(FormProxy form)
        {
            Displayed.Add(form.FormId);
        }

        public void DisplayPanel(FormId formId)
        {
            Displayed.Add(formId);
        }

        public bool IsDirty { get; set; }

        /// <summary>
        /// Opens the panel in a designer window, or brings forward the one it is open in.
        /// </summary>
        public ControlPanelForm LoadPanelInDesigner(CustomControlPanel panel, bool activate)
        {
            foreach (ControlPanelForm open in Open)
            {
                if (open.CustomForm.FormId.Equals(panel.FormId))
                {
                    SelectTabbedPane(open);
                    return open;
                }
            }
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

        /// <summary>
        /// The panels (master panels among them) running in the main window, by FormId text.
        /// </summary>
        public readonly Dictionary<string, Form> Running = new Dictionary<string, Form>();

        public void HostForm(FormProxy formProxy)
        {
            Running[formProxy.FormId.ToString()] = formProxy.Form;
        }

        public bool PreFormLaunchAccessCheck(Node node)
        {
            return true;
        }

        public void CloseForm(FormId formId, bool includeChildForms, bool force)
        {
            Running.Remove(formId.ToString());
        }

        public bool IsPanelActive(FormId formId)
        {
            return Running.ContainsKey(formId.ToString());
        }

        public void ReplacePanel(FormProxy formProxy)
        {
            HostForm(formProxy);
        }

        public void CloseAll()
        {
            foreach (ControlPanelForm designer in Open)
            {
                designer.Close();
                designer.Dispose();
            }
            Open.Clear();
            _window.Dispose();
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

        /// <summary>
        /// Types a new value into the row of a property of the shown objects, as the user does. A
        /// sub-property is named under its parent, as "ControlLocation.X".
        /// </summary>
        public void Edit(string property, object value)
        {
            GridItem root = SelectedGridItem;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            GridItem row = FindPath(root, property);
            object oldValue = row.Value;
            foreach (object component in SelectedObjects)
            {
                if (property.Contains("."))
                {
                    // As the grid does: the sub-value is set on a copy of the parent's value,
                    // which then goes back to the component.
                    object parent = row.Parent.PropertyDescriptor.GetValue(component);
                    row.PropertyDescriptor.SetValue(parent, value);
                    row.Parent.PropertyDescriptor.SetValue(component, parent);
                }
                else
                {
                    row.PropertyDescriptor.SetValue(component, value);
                }
            }
            Refresh();
            OnPropertyValueChanged(new PropertyValueChangedEventArgs(FindPath(root, property) ?? row, oldValue));
        }

        private static GridItem FindPath(GridItem item, string path)
        {
            foreach (string property in path.Split('.'))
            {
                item = item == null ? null : Find(item, property);
            }
            return item;
        }

        private static GridItem Find(GridItem item, string property)
        {
            if (item.PropertyDescriptor != null && item.PropertyDescriptor.Name == property)
            {
                return item;
            }
            foreach (GridItem child in item.GridItems)
            {
                GridItem found = Find(child, property);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
