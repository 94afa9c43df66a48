/*
 * Builds designer context menu entries for inserting panel link and button controls where the menu
 * was opened, and inserts the chosen control into the designer's root panel.
 * CreateControlContextMenu records the panel names and the drop point, then fills the strip from
 * the host's toolbox service. Clicking an entry runs InsertControl, which reads that recorded
 * state, so the menu must be built before an entry is clicked, and a rebuild replaces the state
 * for every entry. The inserted control gets system functions and generation text derived from the
 * panel names.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.ComponentModel.Design;
using TELTANEX.VALRIBEX.Storage;
using Presets = TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Handles the creation of the Control context menu.
    /// </summary>
    public class ControlContextMenu
    {
        private ContextMenuStrip _contextMenuCtrl;
        private IDesignerHost _host;
        /// <summary>
        /// Screen coordinates where the menu was opened; they are converted to the root panel's
        /// client coordinates on insert.
        /// </summary>
        private System.Drawing.Point _dropPoint;
        /// <summary>
        /// Names of the panels the new control is tied to; the first one becomes the generation
        /// text, so the list must not be empty when an IGenerateControlFromPanel control is
        /// inserted.
        /// </summary>
        private List<string> _controlPanelNames;

        public ControlContextMenu(IDesignerHost host)
        {
            _host = host;
        }

        public void CreateControlContextMenu(ContextMenuStrip contextMenuCtrl, 
                                             List<string> controlPanelNames, 
                                             System.Drawing.Point dropPoint, 
                                             SystemControlFunctions.SystemFunctionType systemFunctionType)
        {
            _contextMenuCtrl = contextMenuCtrl;
            _controlPanelNames = controlPanelNames;
            _dropPoint = dropPoint;

            List<ToolStripMenuItem> menuStripItems = new List<ToolStripMenuItem>();
            System.Drawing.Design.IToolboxService toolboxService = (System.Drawing.Design.IToolboxService)_host.GetService(typeof(System.Drawing.Design.IToolboxService));
            // Only toolbox items in the Controls category are considered.
            System.Drawing.Design.ToolboxItemCollection toolboxItems = toolboxService.GetToolboxItems("Controls");

            // Entries follow the toolbox order, not the order of the names below, and an item is
            // included only when its display name matches one of them exactly.
            foreach (System.Drawing.Design.ToolboxItem item in toolboxItems)
            {
                List<string> menuItemNames = new List<string>();
                menuItemNames.Add("Button");
                menuItemNames.Add("Panel - Link");
                menuItemNames.Add("Region - Control");
                menuItemNames.Add("Button - System Functions On/Off");

                foreach (string menuItemName in menuItemNames)
                {
                    if (menuItemName == item.DisplayName)
                    {                        
                        ToolStripMenuItem menuItem = CreateControlMenuItem(item, systemFunctionType);

                        // The Panel - Link entry is disabled when more than one panel name is
                        // given or when the function is LaunchMasterPanel, but it is still added
                        // to the menu.
                        if(menuItemName == "Panel - Link" && _controlPanelNames.Count > 1 ||
                          (menuItemName == "Panel - Link" && systemFunctionType == SystemControlFunctions.SystemFunctionType.LaunchMasterPanel))
                            menuItem.Enabled = false;
                        
                        menuStripItems.Add(menuItem);
                    }
                }
            }

            foreach(ToolStripMenuItem menuStripItem in menuStripItems)
            {
                // Entries are appended to whatever the strip already holds; nothing is cleared
                // here.
                _contextMenuCtrl.Items.Add(menuStripItem);          
            }
        }

        private ToolStripMenuItem CreateControlMenuItem(System.Drawing.Design.ToolboxItem item, SystemControlFunctions.SystemFunctionType systemFunctionType)
        {
            // The toolbox type name and the function type travel with the menu item so
            // InsertControl can create the control later; the toolbox item itself is kept in Tag.
            return new NonSVToolStripMenuItem(item.DisplayName, item.Bitmap, item.TypeName, systemFunctionType,new EventHandler(InsertControl)){ Tag = item} ;
        }

        private void InsertControl(object sender, EventArgs args)
        {
            NonSVToolStripMenuItem nonSVToolStripMenuItem = sender as NonSVToolStripMenuItem;
            if (nonSVToolStripMenuItem != null)
            {
                Control control = null;
                // The type is resolved from the toolbox type name string, and the host creates the
                // component so that it is sited in the designer instead of being constructed
                // directly.
                Type controlType = Type.GetType(nonSVToolStripMenuItem.ControlType);
                control = (Control)_host.CreateComponent(controlType);

                // Temporarily reset the control's location before adding it to the parent container, because .Net resizes the
                // max dimension panel to accommodate the bottom panels & external tools windows positions when control is dropped in
                // designer view
                control.Location = new System.Drawing.Point(0, 0);

                // The root component must be a CustomControlPanel; otherwise parent is null and
                // the following lines throw.
                Controls.CustomControlPanel parent = _host.RootComponent as Controls.CustomControlPanel;
                // The drop point is in screen coordinates. Example: a drop at screen (500, 300) on
                // a panel whose client origin sits at screen (200, 100) places the control at
                // (300, 200).
                System.Drawing.Point controlLocation = parent.PointToClient(new System.Drawing.Point(_dropPoint.X, _dropPoint.Y));
                control.Location = new System.Drawing.Point(controlLocation.X, controlLocation.Y);

                // System functions and generation text are applied before the control joins the
                // parent.
                CreateControl(control, nonSVToolStripMenuItem.SystemFunctionType);

                parent.Controls.Add(control);
                control.Show();

                // Move the focus to the control we just added.
                ISelectionService selSrv = (ISelectionService)_host.GetService(typeof(ISelectionService));
                // After the three calls the selection holds only the new control.
                selSrv.SetSelectedComponents(new Control[] { control });
                selSrv.SetSelectedComponents(null);
                selSrv.SetSelectedComponents(new Control[] { control });
            }
        }

        private void CreateControl(Control control, SystemControlFunctions.SystemFunctionType systemFunctionType)
        {
            // set the control generation properties
            Controls.Interfaces.IGenerateControlFromPanel genControlFromPanelProp = control as Controls.Interfaces.IGenerateControlFromPanel;
            // Controls that do not implement IGenerateControlFromPanel are inserted with no system
            // functions and no generation text.
            if (genControlFromPanelProp != null)
            {
                // assign the system function (i.e. launch custom or master panel) to the panel link control.
                SystemControlFunctions.ISystemFunctionSupport systemFunctionSupport = control as SystemControlFunctions.ISystemFunctionSupport;
                if (systemFunctionSupport != null)
                {
                    AssignSysFunctionToControl(systemFunctionSupport, systemFunctionType);
                }

                // resize the master panel link control if resizable
                if (genControlFromPanelProp.CanResize && systemFunctionType == SystemControlFunctions.SystemFunctionType.LaunchMasterPanel)
                    genControlFromPanelProp.Size = new System.Drawing.Size(100, 23);

                // Only the first panel name is used, even when several are given.
                genControlFromPanelProp.ControlGenerationText = _controlPanelNames[0];
            }
        }

        /// <summary>
        /// Builds one system function per panel name: custom panel functions carry the form id
        /// looked up by that name, and master panel functions carry only the name. Any other
        /// function type assigns an empty list to the control.
        /// </summary>
        private void AssignSysFunctionToControl(SystemControlFunctions.ISystemFunctionSupport control, SystemControlFunctions.SystemFunctionType systemFunctionType)
        {
            List<SystemControlFunctions.SystemFunction> systemFunctions = new List<SystemControlFunctions.SystemFunction>();
            if (systemFunctionType == SystemControlFunctions.SystemFunctionType.LaunchCustomPanel)
            {
                foreach (string name in _controlPanelNames)
                {
                    FormId formId = GetCustomPanelFormId(name);
                    SystemControlFunctions.LaunchCustomPanelFunction sysFunction = new SystemControlFunctions.LaunchCustomPanelFunction(formId, name);
                    systemFunctions.Add(sysFunction);
                }
            }
            else if (systemFunctionType == SystemControlFunctions.SystemFunctionType.LaunchMasterPanel)
            {
                foreach (string name in _controlPanelNames)
                {
                    FormId formId = GetCustomPanelFormId(name);
                    SystemControlFunctions.LaunchMasterPanelFunction sysFunction = new SystemControlFunctions.LaunchMasterPanelFunction(name);
                    systemFunctions.Add(sysFunction);
                }
            }

            control.SystemFunctions = systemFunctions;
        }

        /// <summary>
        /// Gets the form id of the target launch form associated by the specified formName.
        /// </summary>
        /// <param name="formName"></param>
        /// <returns></returns>
        private FormId GetCustomPanelFormId(string formName)
        {
            return Presets.CustomPanels.PanelIdFromName(formName);
        }
    }
}
