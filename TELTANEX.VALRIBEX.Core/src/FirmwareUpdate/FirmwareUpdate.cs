using System;
using System.Collections;
using System.IO;

namespace TELTANEX.VALRIBEX.FirmwareUpdate
{
    /// <summary>
    /// Finds the firmware bundles (see BundleInfo) and picks the one a device needs.
    /// </summary>
    public static class FirmwareUpdate
    {
        private static string _bundleDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FirmwareUpdates");
        private static ArrayList _bundles = new ArrayList();

        /// <summary>
        /// Where GetBundleInfos(null) looks: the folder FirmwareUpdates beside the program.
        /// </summary>
        public static string BundleDirectory
        {
            get { return _bundleDirectory; }
            set { _bundleDirectory = value; }
        }

        /// <summary>
        /// Reads every bundle manifest in a directory (BundleDirectory when null); the result is
        /// also what FindDevicesBundles searches. A missing directory has no bundles.
        /// </summary>
        public static ArrayList GetBundleInfos(string directory)
        {
            directory = directory ?? _bundleDirectory;
            ArrayList bundles = new ArrayList();
            if (Directory.Exists(directory))
            {
                string[] manifests = Directory.GetFiles(directory, "*.bundle");
                Array.Sort(manifests, StringComparer.Ordinal);
                foreach (string manifest in manifests)
                {
                    BundleInfo bi = new BundleInfo();
                    bi.path = manifest;
                    foreach (string line in File.ReadAllLines(manifest))
                    {
                        int eq = line.IndexOf('=');
                        if (eq < 0)
                        {
                            continue;
                        }
                        string value = line.Substring(eq + 1).Trim();
                        switch (line.Substring(0, eq).Trim())
                        {
                            case "version": bi.version = value; break;
                            case "class": bi.classNames.Add(value); break;
                            case "file": bi.files.Add(Path.Combine(directory, value)); break;
                            case "hiqnet": bi.useHiQnet = value == "true"; break;
                        }
                    }
                    bundles.Add(bi);
                }
            }
            _bundles = bundles;
            return bundles;
        }

        /// <summary>
        /// The bundles GetBundleInfos found for a device class.
        /// </summary>
        public static ArrayList FindDevicesBundles(string className)
        {
            ArrayList found = new ArrayList();
            foreach (BundleInfo bi in _bundles)
            {
                if (bi.classNames.Contains(className))
                {
                    found.Add(bi);
                }
            }
            return found;
        }

        /// <summary>
        /// The newest of some versions (FWGUI.VersionComparer), or null when there are none.
        /// </summary>
        public static string FindNewestVersion(string[] versions)
        {
            string newest = null;
            FWGUI.VersionComparer vc = new FWGUI.VersionComparer();
            foreach (string v in versions)
            {
                if (newest == null || vc.Compare(v, newest) > 0)
                {
                    newest = v;
                }
            }
            return newest;
        }

        /// <summary>
        /// The first bundle of a version, or null.
        /// </summary>
        public static BundleInfo FindVersionOfBundle(string version, ArrayList bundles)
        {
            foreach (BundleInfo bi in bundles)
            {
                if (bi.version == version)
                {
                    return bi;
                }
            }
            return null;
        }
    }
}
