namespace TELTANEX.VALRIBEX.TeltaNexEventLog
{
    /// <summary>
    /// What kind of entry is logged. Callers spelled several names more than one way; each name
    /// here is the one spelling they all use.
    /// </summary>
    public enum logType
    {
        Unspecified = 0,
        Information,
        Warning,
        Error,
        Critical,
        Fault,
        Alarm,
        Alert,
        Event,
        Audit,
        Debug,
        General,
        System,
        Application,
        Default,
        LogOnce,
        HARD,
        SOFT,
        NONE,
        UNKNOWN,
        primary,
    }

    /// <summary>
    /// The part of the program or the device an entry is about.
    /// </summary>
    public enum logCategory
    {
        None = 0,
        General,
        System,
        SystemEvent,
        Application,
        Startup,
        Configuration,
        Controls,
        Debug,
        declaration,
        Design,
        DeviceControl,
        Error,
        Warning,
        Exception,
        Fatal,
        FileAccess,
        FILE_PROCESSING,
        Framework,
        Hard,
        HardwareNetwork,
        HShell,
        Library,
        Notice,
        Operator,
        OTHER,
        Project,
        Recall,
        Software,
        SV_ERROR,
        USER_ERROR,
        UserInterface,
        Unhandled,
        APP_ERRORS,
        ENGINEERING_CONFIGURATION,
        SERVER_WARN,
        TELTANEX,
        TeltaNexApp,
        TeltaNexProcess,
    }

    /// <summary>
    /// How urgent an entry is.
    /// </summary>
    public enum logPriority
    {
        None = 0,
        Informational,
        Low,
        Normal,
        Medium,
        High,
        Major,
        Management,
        urgent,
        Error,
        ErrorLevel1,
        Critical,
        Emergency,
    }
}
