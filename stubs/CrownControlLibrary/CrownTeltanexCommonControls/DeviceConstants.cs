// Stand-in for CrownTeltanexCommonControls: the state variable classes and the configuration
// settings address the plug-ins' state variables look at.
namespace CrownTeltanexCommonControls
{
    /// <summary>
    /// State variable classes (the ClassID of a state variable in a product definition) that have
    /// device meaning beyond their value.
    /// </summary>
    public enum SVClasses : ushort
    {
        SV_EQ_FILTER = 1,
        SV_LPF_FILTER = 2,
        SV_HPF_FILTER = 3,
        SV_CEQUEL_EQ_FILTER = 4,
        SV_CEQUEL_LPF_FILTER = 5,
        SV_CEQUEL_HPF_FILTER = 6,
        SV_FERQUENCY_RESPONSE = 7,
        SV_FIR_FILTER = 8,
        SV_FIR_FILTER_FAMILY = 9,
        SV_RESPONSE_DELAY_LENGTH = 10,
        SV_PRIMARY_INPUT = 11,
    }

    /// <summary>
    /// Object addresses of fixed objects.
    /// </summary>
    public static class Addresses
    {
        /// <summary>
        /// The amplifier's configuration settings (panel 0, class 140).
        /// </summary>
        public const uint CONFIGURATION_SETTINGS_BASE = 0x8C00;
    }

    /// <summary>
    /// State variable IDs within the configuration settings object.
    /// </summary>
    public enum ConfigurationSettingsOffsets : ushort
    {
        CFG_ANALOG_10DB_GAIN_MAP = 0x0006,
    }
}
