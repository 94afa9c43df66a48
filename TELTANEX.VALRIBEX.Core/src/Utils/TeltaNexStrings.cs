namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Fixed texts shared by the application's parts.
    /// </summary>
    public static class TeltaNexStrings
    {
        /// <summary>
        /// The application's name, used in message box titles and log texts.
        /// </summary>
        public const string APP_NAME = "Band Manager";

        /// <summary>
        /// The separator between the parts of a device's group path, for example "\Room\Rack".
        /// </summary>
        public const string WORKGROUP_SEPARATOR = "\\";

        /// <summary>
        /// The group path of the top workgroup, which holds devices that are in no group.
        /// </summary>
        public const string ROOT_WORKGROUP = "\\";

        /// <summary>
        /// The name of the network settings part that configures devices' addresses.
        /// </summary>
        public const string NETWORK_SETTINGS_DEVICES = "Network Settings Devices";
    }
}
