// ABSTRACT:  This file contains interface definitions that management state variable interaction for libraru controls
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// 
    /// This interface and its search extension is to allow a hook for controls so that they can manage their own state variables.
    /// 
    /// </summary>

    public interface IHProSVControl : ILiveControl
    {

        /// <summary>
        /// A list of state variables accociated with this control.  For most elements a single state variable is available,
        /// but this list is necessary for controls that may work over multiple parameters.
        /// </summary>
        StateVariableItem[] StateVariableItems { get; set; }		// a list of items

        /// <summary>
        /// The index to the parameter in the Object. 
        /// </summary>
        [DescriptionAttribute("The index to the parameter in the Object."),
         CategoryAttribute("IQNet"),
         DefaultValueAttribute(0)]
        int SVID { get; set; }

        /// <summary>
        /// SVIDList holds ushort ids, while SVID is a settable int. Casting an SVID to ushort keeps
        /// only the low 16 bits, so 70000 becomes 4464.
        /// </summary>
        ushort[] SVIDList { get; }

        /// <summary>
        /// Gets the object that is attached that has the state variable
        /// </summary>
        TELTANEX.VALRIBEX.Storage.Object Object { get; }

        /// <summary>
        /// The overload picks the source: none for the main database, a storage object, a network
        /// address, or an external array or list of state variables.
        /// </summary>
        void Attach();			// attach the TeltaNexSVControl to the main database
        void Attach(TELTANEX.VALRIBEX.Storage.Object obj);
        void Attach(Networking.IQNetAddress addr);
        void Attach(StateVariableItem[] stateVariableArray);	// attach the TeltaNexSVControl to an external database
        void Attach(System.Collections.Generic.List<StateVariableItem> stateVariableList);

        /// <summary>
        /// Counterpart to every Attach overload.
        /// </summary>
        void Detach();
        TELTANEX.VALRIBEX.Storage.StateVariable GetPrimarySV();

        /// <summary>
        /// The no-argument form refreshes without naming what changed. The second form names the
        /// object and the svid.
        /// </summary>
        void StateVariableValueChanged();						// bypass state variable changed event and just say change the value
        void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object o, ushort svid);

        //  two methods for changing state variables
        // old method for backwards compatibility
        void StateVariableChanged(System.Object sender, TELTANEX.VALRIBEX.Storage.Object o, ushort svid);
        /// <summary>
        /// Newer change callback. It passes the StateVariable itself and an eSvChangeType instead
        /// of an object and svid.
        /// </summary>
        void SvChanged(object Sender, TELTANEX.VALRIBEX.Storage.StateVariable sv, TELTANEX.VALRIBEX.Storage.eSvChangeType type);
    }

    /// <summary>
    /// Holds indication items and state-variable items side by side. StateValuesCanMirror and
    /// StateValuesMirrored are separate flags, so mirroring can be switched on only where it is
    /// allowed.
    /// </summary>
    public interface IHProParamsValuesControl
    {
        StateIndicationItem[] StateIndicationItems { get; set; }
        StateVariableItem[] StateVariableItems { get; set; }
        TELTANEX.VALRIBEX.Storage.eSvUnits SVUnits { get; }
        bool StateValuesMirrored { get; set; }
        bool StateValuesCanMirror { get; set; }
    }

    /// <summary>
    /// This interface adds extra StateVariable handling for a control.  This includes
    /// handling alert management, force write access and can handle multiple state variables
    /// </summary>
    public interface IHProHasTextBoxComp
    {
        // Method to update the state variable when the control wants to change it
        void InvalidateEx();
        // Property to allow a generic call to find out if the control supports the setting of state variables
        bool IsWriteable { get; }
        // Called in the attach and when the state variable is updated, so the control can update the settings
        void UpdateStateVariable();
        /// <summary>
        /// Same signature as Control.CreateGraphics, so a Windows Forms control implementing this
        /// interface satisfies it with its inherited public method.
        /// </summary>
        Graphics CreateGraphics();

        /// <summary>
        /// Settable as well as readable, so the text can be pushed into the control.
        /// </summary>
        string SVString { get; set; }
    }


}
