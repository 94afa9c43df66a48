using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// What is dragged from a list of custom or master panels onto a panel in the designer: the
    /// names of the panels and the system function (launch custom or master panel) a control
    /// dropped on should get. Drop targets read it with the data format
    /// "TELTANEX.VALRIBEX.Controls.PanelToolboxItem", the class's full name.
    /// </summary>
    [Serializable]
    public class PanelToolboxItem
    {
        private SystemFunctionType _systemFunctionType;
        private List<string> _controlPanelNames;

        public PanelToolboxItem(SystemFunctionType systemFunctionType, List<string> controlPanelNames)
        {
            _systemFunctionType = systemFunctionType;
            _controlPanelNames = (controlPanelNames != null) ? controlPanelNames : new List<string>();
        }

        public SystemFunctionType SystemFunctionType
        {
            get { return _systemFunctionType; }
        }

        /// <summary>
        /// The names of the dragged panels, in the order they were selected; never null.
        /// </summary>
        public List<string> ControlPanelNames
        {
            get { return _controlPanelNames; }
        }
    }
}
