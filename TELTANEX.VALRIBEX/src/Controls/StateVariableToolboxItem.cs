using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// What is dragged from the parameter list of the advanced parameter search: the selected
    /// state variables. Drop targets read it with the data format
    /// "TELTANEX.VALRIBEX.Controls.StateVariableToolboxItem", the class's full name. Dropped on
    /// a panel in the designer it creates no component itself; it offers the controls that can
    /// show the variables in a context menu at the drop point (StateVariableControlContextMenu),
    /// and the control chosen there is created and bound to them.
    /// </summary>
    public class StateVariableToolboxItem : ToolboxItem
    {
        private List<StateVariable> _stateVariables;

        public StateVariableToolboxItem(List<StateVariable> stateVariables)
        {
            _stateVariables = (stateVariables != null) ? new List<StateVariable>(stateVariables) : new List<StateVariable>();
            DisplayName = (_stateVariables.Count > 0 && _stateVariables[0] != null) ? _stateVariables[0].Name : "";
        }

        /// <summary>
        /// The first dragged variable; null when none was dragged.
        /// </summary>
        public StateVariable StateVariable
        {
            get { return (_stateVariables.Count > 0) ? _stateVariables[0] : null; }
        }

        /// <summary>
        /// Every dragged variable, in the order they were selected.
        /// </summary>
        public List<StateVariable> StateVariables
        {
            get { return _stateVariables; }
        }

        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            return CreateComponentsCore(host, null);
        }

        /// <summary>
        /// Shows the menu of controls for the variables at the mouse position, inside the parent
        /// the designer drops onto (defaultValues["Parent"]) when it accepts imports, and returns
        /// no component.
        /// </summary>
        protected override IComponent[] CreateComponentsCore(IDesignerHost host, IDictionary defaultValues)
        {
            if (host != null && _stateVariables.Count > 0)
            {
                Control parent = (defaultValues != null) ? defaultValues["Parent"] as Control : null;
                Point dropPoint = Control.MousePosition;

                ContextMenuStrip menu = new ContextMenuStrip();
                StateVariableControlContextMenu controlMenu = new StateVariableControlContextMenu(host);
                controlMenu.CreateControlContextMenu(menu, new List<StateVariable>(_stateVariables), dropPoint, parent);
                if (menu.Items.Count > 0)
                {
                    menu.Show(dropPoint);
                }
                else
                {
                    menu.Dispose();
                }
            }
            return new IComponent[0];
        }
    }
}
