using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// Application-wide settings and the services the host program hands to the libraries. The
    /// host sets the services at start-up; each is null while no host provides it, and callers
    /// check for that.
    /// </summary>
    public static class TeltaNexApplication
    {
        private static string _helpNameSpace = "SA_Help.chm";
        private static bool _inCodeDom;
        private static FormTypes _deviceFormDisplayMode = FormTypes.TypeNormal;
        private static IApplicationPreferences _preferences;
        private static IDisplayPanel _displayPanel;
        private static IPropertyCategoryRegistry _propertyCategoryRegistry;
        private static IPropertyGridRefresh _propertyGrid;
        private static IApplicationFeedback _applicationFeedback;
        private static ICustomPanelNotification _customPanelNotification;
        private static IMasterPanelNotification _masterPanelNotification;
        private static IDisplayMasterPanel _displayMasterPanel;
        private static IApplicationCommands _applicationCommands;
        private static string _cachedAssemblyFileName = "assembly.cache";
        private static string _assemblyPreparserName = "AssemblyPreparseUtility.exe";
        private static bool _runningTourManager;
        private static object _venueStorage;

        /// <summary>
        /// The help file that help topics are shown from.
        /// </summary>
        public static string HelpNameSpace
        {
            get { return _helpNameSpace; }
            set { _helpNameSpace = value; }
        }

        /// <summary>
        /// The program's name, as shown to the user.
        /// </summary>
        public static string AppName
        {
            get { return Utils.TeltaNexStrings.APP_NAME; }
        }

        /// <summary>
        /// The cache of the plug-ins' products, controls and master panel types, beside the
        /// program (the cache tool writes it, DllLoader reads it); an absolute path stands as it is.
        /// </summary>
        public static string CachedAssemblyFileName
        {
            get { return _cachedAssemblyFileName; }
            set { _cachedAssemblyFileName = value; }
        }

        /// <summary>
        /// The cache tool, beside the program; an absolute path stands as it is.
        /// </summary>
        public static string AssemblyPreparserName
        {
            get { return _assemblyPreparserName; }
            set { _assemblyPreparserName = value; }
        }

        /// <summary>
        /// True when the program runs as the tour manager, whose venues have no folders or rooms.
        /// </summary>
        public static bool RunningTourManager
        {
            get { return _runningTourManager; }
            set { _runningTourManager = value; }
        }

        /// <summary>
        /// The host's store of venue information, saved in the venue file through ISupportLinqXml;
        /// null when the host keeps none.
        /// </summary>
        public static object VenueStorage
        {
            get { return _venueStorage; }
            set { _venueStorage = value; }
        }

        /// <summary>
        /// True while the designer generates code for a panel; errors are then logged instead of
        /// shown.
        /// </summary>
        public static bool InCodeDom
        {
            get { return _inCodeDom; }
            set { _inCodeDom = value; }
        }

        /// <summary>
        /// Which form of a device opens by default.
        /// </summary>
        public static FormTypes DeviceFormDisplayMode
        {
            get { return _deviceFormDisplayMode; }
            set { _deviceFormDisplayMode = value; }
        }

        public static IApplicationPreferences Preferences
        {
            get { return _preferences; }
            set { _preferences = value; }
        }

        /// <summary>
        /// Shows panels and device forms in the host's window.
        /// </summary>
        public static IDisplayPanel IDisplayPanel
        {
            get { return _displayPanel; }
            set { _displayPanel = value; }
        }

        public static IPropertyCategoryRegistry IPropertyCategoryRegistry
        {
            get { return _propertyCategoryRegistry; }
            set { _propertyCategoryRegistry = value; }
        }

        /// <summary>
        /// The host's property sheet, told when a shown property changed.
        /// </summary>
        public static IPropertyGridRefresh PropertyGrid
        {
            get { return _propertyGrid; }
            set { _propertyGrid = value; }
        }

        /// <summary>
        /// Shows the user that the program is busy (the wait cursor) while a slow action runs.
        /// </summary>
        public static IApplicationFeedback ApplicationFeedback
        {
            get { return _applicationFeedback; }
            set { _applicationFeedback = value; }
        }

        /// <summary>
        /// The keeper of the custom panels, asked before a custom panel takes a new name.
        /// </summary>
        public static ICustomPanelNotification CustomPanelNotification
        {
            get { return _customPanelNotification; }
            set { _customPanelNotification = value; }
        }

        /// <summary>
        /// The keeper of the master panels, told when a master panel goes away.
        /// </summary>
        public static IMasterPanelNotification MasterPanelNotification
        {
            get { return _masterPanelNotification; }
            set { _masterPanelNotification = value; }
        }

        /// <summary>
        /// Opens master panels by name; the master panel presenter puts itself here.
        /// </summary>
        public static IDisplayMasterPanel IDisplayMasterPanel
        {
            get { return _displayMasterPanel; }
            set { _displayMasterPanel = value; }
        }

        /// <summary>
        /// Carries out the program-wide commands a panel's system functions can give (close the
        /// program, save, log out, shut the computer down, open the tool windows).
        /// </summary>
        public static IApplicationCommands ApplicationCommands
        {
            get { return _applicationCommands; }
            set { _applicationCommands = value; }
        }
    }

    /// <summary>
    /// Shows a form or panel in the host's window.
    /// </summary>
    public interface IDisplayPanel
    {
        void DisplayPanel(FormProxy form);
        void DisplayPanel(FormId formId);
    }

    /// <summary>
    /// Orders the property sheet's categories.
    /// </summary>
    public interface IPropertyCategoryRegistry
    {
        void RegisterCategory(string name, int order);
    }

    public interface IPropertyGridRefresh
    {
        void Refresh();
        void RefreshProperty(object component);
        void RefreshProperty(object component, string propertyName);
    }

    /// <summary>
    /// Busy indication of the host window.
    /// </summary>
    public interface IApplicationFeedback
    {
        /// <summary>Shows the wait cursor until RestoreCursor is called.</summary>
        void SetWaitCursor();
        /// <summary>Puts back the cursor that was shown before SetWaitCursor.</summary>
        void RestoreCursor();
    }

    /// <summary>
    /// Keeps custom panel names unique.
    /// </summary>
    public interface ICustomPanelNotification
    {
        /// <summary>
        /// Renames the custom panel called oldName to newName. Returns false (and renames nothing)
        /// when the new name cannot be taken, for example because another panel has it.
        /// </summary>
        bool RenamePanel(string oldName, string newName);

        event CustomPanelChanged PanelAdded;
        event CustomPanelChanged PanelRemoved;
        event CustomPanelChanged PanelChanged;
        event PanelNameChanged PanelNameChanged;
    }

    /// <summary>
    /// Opens a master panel in the host's window.
    /// </summary>
    public interface IDisplayMasterPanel
    {
        /// <summary>
        /// Opens the master panel with this name; false when it could not be opened.
        /// </summary>
        bool ActivatePanel(string panelName);
    }

    /// <summary>
    /// Told when a master panel is closed for good. The panel is passed as object because the
    /// master panel class lives in the controls library, which this one cannot see.
    /// </summary>
    public interface IMasterPanelNotification
    {
        /// <summary>
        /// Drops every reference (event handlers included) the keeper holds to this master panel.
        /// </summary>
        void RemoveReferences(object panel);
    }

    /// <summary>
    /// Program-wide commands, carried out by the host program. The libraries never end the program
    /// or shut the computer down themselves; they ask the host through this interface.
    /// </summary>
    public interface IApplicationCommands
    {
        /// <summary>Closes the program (the host asks to save first as it normally does).</summary>
        void CloseApplication();
        /// <summary>Shuts the computer down, or restarts it when restart is true.</summary>
        void ShutdownComputer(bool restart);
        /// <summary>Saves the open venue file.</summary>
        void SaveFile();
        /// <summary>Lets another user log in in place of the current one.</summary>
        void SwitchUser();
        /// <summary>Logs the current user out.</summary>
        void Logout();
        /// <summary>Opens the network health panel.</summary>
        void ShowHealthPanel();
        /// <summary>Opens the scheduler.</summary>
        void ShowScheduler();
        /// <summary>Opens the event log.</summary>
        void ShowEventLog();
    }

    public interface IPanelPreferences
    {
        /// <summary>Reuse an open custom panel window instead of opening another.</summary>
        bool RecycleControlPanel { get; }
        /// <summary>Reuse an open device window instead of opening another.</summary>
        bool RecycleDevicePanel { get; }
        /// <summary>The kind of product window a device opens when none is asked for.</summary>
        TELTANEX.VALRIBEX.Storage.FormTypes DevicePanel_DefaultMode { get; }
    }

    public interface ICustomControlPanelPreferences
    {
        bool EnableControlTransparency { get; }
    }

    /// <summary>
    /// The preferences the libraries read.
    /// </summary>
    public interface IApplicationPreferences : IPanelPreferences, ICustomControlPanelPreferences, IGeneralSettingsPreferences
    {
        /// <summary>The folder file dialogs start in; the last folder a file was saved to.</summary>
        string DefaultStartDirectory { get; set; }
    }

    public interface IGeneralSettingsPreferences
    {
        /// <summary>Offer exporting the parameters of selected controls to the clipboard.</summary>
        bool EnableHiQExportParameterClipboards { get; }
    }
}
