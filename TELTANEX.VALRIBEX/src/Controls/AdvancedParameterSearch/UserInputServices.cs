/// User Input Services is to help the user interface compose search strings. 
/// This file collects all the methods that are related to that effort.
///
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    #region Public delegated types.
    ///<summary>
    ///  Raised when the search results have changed.
    ///</summary>
    public delegate void SearchResultsChanged();

    ///<summary>
    /// The control that the uses for the string composition. 
    ///</summary>
    public delegate void SearchStringChangedHandler( object sender, string searchString );


    ///<summary>
    /// The control that the user's for the string composition. 
    ///</summary>
    public delegate void StateChangedHandler( TextBoxState newState );

    #endregion

    /// <summary>
    /// Describes the state of the search text box.
    /// </summary>
    public enum TextBoxState : uint
    {
        /// <summary>
        /// None is 0. The error states lie between None and Normal, which comes last at 6.
        /// </summary>
        None = 0,
        InvalidChars,
        InvalidString,
        WhiteSpace,
        BadResults,
        Disabled,
        Normal
    }

    /// <summary>
    /// Enumerates the places that a state variable name can be found.
    /// </summary>
    public enum WhichSearchResultChanged : ushort
    {
        /// <summary>
        /// This is not a Flags enum, so the combined sets such as DeviceObjSVResults have their own
        /// members. ClearedNodes is 5.
        /// </summary>
        DeviceResults = 0,
        ObjectResults,
        SVResults,
        DeviceObjSVResults,
        ObjSVResults, 
        ClearedNodes
    }

    #region Interfaces Required for APS mechanism

    /// <summary>
    /// This interface defines what base class the editor must inherit from.
    /// And what public fields/properties must be available for the search
    /// engine to utilize.
    /// </summary>
    public interface IAPSEditorInterface
    {
        /// <summary>
        /// The nodes that are currently selected.
        /// </summary>
        NodeDataObject SelectedNodes { get; }

        /// <summary>
        /// The objects that are currently selected.
        /// </summary>
        ObjectDataObject SelectedObjects { get; }

        /// <summary>
        /// handles when the object selection changes.
        /// </summary>
        event EventHandler ObjectSelectionChanged;

        /// <summary>
        /// Returns the list of state variables that are currently selected.
        /// </summary>
        List<StateVariable> SelectedParameters { get; }
        
        /// <summary>
        /// handles when the param selection changes.
        /// </summary>
        event EventHandler ParameterSelectionChanged;

        /// <summary>
        /// Gets/sets the currently assigned item.
        /// </summary>
        SVDataObject CurrentlyAssigned { get; set; }
    }

    /// <summary>
    /// This interface defines what an item added to the result for display
    /// needs to be.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IAdvSearchResult<T>
    {
        /// <summary>
        /// This methods replaces the original list of missed matches.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="item"></param>
        void AddItem(ulong id, T item);

        /// <summary>
        /// Returns the internal item this result wraps.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        T GetItem(ulong id);

        /// <summary>
        /// The Id that links a result to the control (device/obj NIC)
        /// </summary>
        ulong Id { get; }
        /// <summary>
        /// An EMatchType flags value, so one result can record several matched levels at once.
        /// </summary>
        EMatchType MatchType { get; set; }
    }

    /// <summary>
    /// This interface defines how to interact with the search engine itself.
    /// </summary>
    public interface IAdvancedSearchEngine
    {
        /// <summary>
        /// Starts a new search thread.
        /// </summary>
        void StartSearch();
        
        /// <summary>
        /// Check if a search thread is currently running.
        /// </summary>
        bool SearchRunning { get; }

        /// <summary>
        /// Requests the search thread to end.
        /// </summary>
        void StopSearch();

        /// <summary>
        /// Call this to clear the state of the engine.
        /// </summary>
        void ClearResults();
        /// <summary>
        /// Adding or removing a Node changes the set of nodes the engine works on.
        /// </summary>
        void AddNode(Storage.Node node);
        void RemoveNode(Storage.Node node);

        /// <summary>
        /// The notifications below identify a node by its ushort address. The exceptions are
        /// NodeDeviceOverrideChanged, which passes the Node itself, and NodesCleared, which takes
        /// nothing.
        /// </summary>
        void NodeAdminPasswordChanged(ushort nodeAddress, byte[] adminPassword);
        void NodeDeviceOverrideChanged(Node nodeAdded);
        /// <summary>
        /// Gives both the old and the new address, so anything stored under the old one can be
        /// found.
        /// </summary>
        void NodeAddressChanged(ushort oldAddress, ushort newAddress);
        void NodeNameChanged(ushort nodeAddress, string oldName, string newName);
        void NodeConfigurationChanged(ushort nodeAddress);
        void NodesCleared();
       
        /// <summary>
        /// Indicates the state of the search results. Can be the original
        /// search result or add/minus'd from that original result.
        /// </summary>
        List<ushort> DeviceList { get; }
        /// <summary>
        /// ObjectList holds full IQNet addresses and StateVariableList holds state variables,
        /// beside the bare ushort addresses in DeviceList.
        /// </summary>
        List<IQNetAddress> ObjectList { get; }
        List<StateVariable> StateVariableList { get; }

        /// <summary>
        /// Utilized by the UI to tell the searching engine what additional
        /// items / removals should be done based on direct user input.
        /// </summary>
        /// <param name="deviceChoices"></param>
        /// <param name="deviceObjectChoices"></param>
        /// <param name="currentSearchString"></param>
        void UserChoiceChanged(List<ushort> deviceChoices, List<uint> deviceObjectChoices, 
            string currentSearchString);

        /// <summary>
        /// Has the standard EventHandler shape, so it can be subscribed directly to
        /// ObjectSelectionChanged or ParameterSelectionChanged.
        /// </summary>
        void SearchDataChanged(object sender, EventArgs e);
    }
    #endregion

    #region Delegates

    /// <summary>
    /// This delegate allows the string here to be passed through to the 
    /// search engine so it may perform a search of itself.
    /// </summary>
    public delegate void SearchResultChangedHandler( WhichSearchResultChanged whichResults );

    /// <summary>
    /// Same parameterless shape as SearchResultsChanged and StopSearchDelegate, but each is a
    /// distinct type. One cannot be assigned to another without wrapping.
    /// </summary>
    public delegate void SearchResultsHandler();

    public delegate void StopSearchDelegate();
    #endregion
}
