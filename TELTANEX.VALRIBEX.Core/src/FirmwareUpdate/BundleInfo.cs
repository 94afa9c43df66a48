using System.Collections;

namespace TELTANEX.VALRIBEX.FirmwareUpdate
{
    public delegate void UpdateDeviceStatusDelegate(ushort DeviceAddress, ushort PercentComplete);
    public delegate void AbortUpdateProcessDelegate(ushort DeviceAddress, string Reason);
    public delegate void DeviceUpdateCompletedDelegate(ushort DeviceAddress);

    /// <summary>
    /// What the firmware update needs from the dialog that runs it while bundles are parsed.
    /// </summary>
    public interface IBundleHelper
    {
        /// <summary>
        /// False once the user cancelled.
        /// </summary>
        bool CurrentlyUpdating { get; }

        /// <summary>
        /// Lets the dialog repaint and react to the user between files.
        /// </summary>
        void Breathe();
    }

    /// <summary>
    /// One firmware bundle: a manifest file "NAME.bundle" in the firmware directory, of lines
    /// "key=value": "version" the firmware version, "class" a device class it is for (one line
    /// per class), "file" an image file beside it (one line per file, sent in that order), and
    /// "hiqnet=true" when it is sent over the device network.
    /// </summary>
    public class BundleInfo
    {
        public string path;
        public string version;
        public bool useHiQnet;
        public ArrayList classNames = new ArrayList();
        public ArrayList files = new ArrayList();

        /// <summary>
        /// The blocks of each image file (by full path) once FWGUI.ParseFilesForFlashWrites ran.
        /// </summary>
        public Hashtable parsedFiles;
    }
}
