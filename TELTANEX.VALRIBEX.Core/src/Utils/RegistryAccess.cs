using System;
using Microsoft.Win32;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// The program's settings in the registry, under HKEY_CURRENT_USER\SOFTWARE\TalvitraPro\BandManager.
    /// </summary>
    public static class RegistryAccess
    {
        private const string KEY = @"SOFTWARE\TalvitraPro\BandManager";

        /// <summary>
        /// The folders the device plug-in libraries are installed in: the value
        /// ProductDllDirectories (folders separated by ';'), or else the program's own folder.
        /// </summary>
        public static string[] GetProductDllDirectories()
        {
            string dirs = null;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY))
                {
                    if (key != null)
                    {
                        dirs = key.GetValue("ProductDllDirectories") as string;
                    }
                }
            }
            catch (Exception)
            {
                // An unreadable registry counts as no setting.
            }
            if (string.IsNullOrEmpty(dirs))
            {
                return new string[] { AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') };
            }
            return dirs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The program's registry key, which also names the program and its version in saved
        /// files.
        /// </summary>
        public static string ApplicationKey
        {
            get { return KEY; }
        }

        /// <summary>
        /// The folder the program is installed in (the program's own folder).
        /// </summary>
        public static string GetInstallDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }
    }
}
