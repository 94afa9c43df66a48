/*
 * Names the actions a system-function control can perform and the kinds of preset such an action
 * can recall. Each action carries a display string through DescriptionAttribute.
 */
using System.ComponentModel;
namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Members have no explicit values, so each takes its position from zero: None is 0 and
    /// LaunchEventLog is 25. Inserting or reordering a member renumbers every member after it.
    /// </summary>
    public enum SystemFunctionType
    {
        [Description("None")]
        None,
        [Description("Close Current Panel")]
        CloseCurrentPanel,
        [Description("Close Custom Panel")]
        CloseCustomPanel,
        [Description("Close Device Panel")]
        CloseDevicePanel,
        [Description("Close Master Panel")]
        CloseMasterPanel,
        [Description("Launch Custom Panel")]
        LaunchCustomPanel,
        [Description("Launch Device Panel")]
        LaunchDevicePanel,
        [Description("Launch Master Panel")]
        LaunchMasterPanel,
        [Description("Locate")]
        Locate,
        [Description("Mute Device")]
        MuteDevice,
        [Description("Unmute Device")]
        UnmuteDevice,
        [Description("Mute Channel")]
        MuteChannel,
        [Description("Unmute Channel")]
        UnmuteChannel,
        [Description("Solo Channel")]
        SoloChannel,
        [Description("Recall Device Preset")]
        RecallDevicePreset,
        [Description("Recall Panel Preset")]
        RecallPanelPreset,
        [Description("Recall Venue Preset")]
        RecallVenuePreset,
        [Description("Save File")]
        SaveFile,
        [Description("Logout")]
        Logout,
        [Description("Switch User")]
        SwitchUser,
        [Description("Close Application")]
        CloseApp,
        [Description("Shutdown Computer")]
        ShutdownComputer,
        /// <summary>
        /// This display string differs from the member name, as it also does for CloseApp and
        /// LaunchHealthPanel.
        /// </summary>
        [Description("Play Sound File")]
        PlayAudio,
        [Description("Launch AVB Health Panel")]
        LaunchHealthPanel,
        [Description("Launch Scheduler")]
        LaunchScheduler,
        [Description("Launch Event Log")]
        LaunchEventLog,
    }

    /// <summary>
    /// UNKNOWN is pinned to 0, the default of an unset field, and the three preset kinds follow as
    /// 1, 2 and 3.
    /// </summary>
    public enum PresetType
    {
        UNKNOWN = 0,
        DEVICE_PRESET,
        PANEL_PRESET,
        VENUE_RECALL
    }
}
