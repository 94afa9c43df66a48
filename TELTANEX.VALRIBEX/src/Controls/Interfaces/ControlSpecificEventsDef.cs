using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch;

namespace TELTANEX.VALRIBEX.Controls.Interfaces
{
    /// <summary>
    /// This interface wraps for controls that will implement SV assignments.
    /// This interface is simply to define what methods must be implemented.
    /// It is not required for controls to implement this interface.
    /// </summary>
    public interface IAssignedSVClient
    {
        /// <summary>
        /// The event that the implementer will fire when they have updated
        /// what the state variable assignments are for their class.
        /// </summary>
        event EventHandler SVAssignmentsChanged;

        /// <summary>
        /// This property returns the SV Assignments that were changed for this
        /// control.
        /// </summary>
        StateVariableItem[] StateVariableItems { get; }
    }

    /// <summary>
    /// This interface is implemented by controls that can be generated from a panel.
    /// </summary>
    public interface IGenerateControlFromPanel
    {
        System.Drawing.Size Size { get; set; }
        /// <summary>
        /// Write-only, so callers cannot read back the text. The implementer must keep any value it
        /// needs.
        /// </summary>
        string ControlGenerationText { set; }
        /// <summary>
        /// Read-only, so a caller can check this before setting Size.
        /// </summary>
        bool CanResize { get; }
    }

    /// <summary>
    /// This interface gives access to the master panels.
    /// </summary>
    public interface ISupportPanelEnumeration
    {
        /// <summary>
        /// Lookups run both ways: FormId to name and name to FormId. GetMasterPanelFormProxy goes
        /// from FormId to a proxy.
        /// </summary>
        List<string> GetMasterPanelNames();
        string GetMasterPanelName(TELTANEX.VALRIBEX.Storage.FormId formId);
        TELTANEX.VALRIBEX.Storage.FormId GetMasterPanelFormId(string panelName);
        TELTANEX.VALRIBEX.Storage.FormProxy GetMasterPanelFormProxy(TELTANEX.VALRIBEX.Storage.FormId formId);
    }
}
