using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Loads plug-in libraries by path, each once, and the pictures they hold.
    /// </summary>
    public static class AssemblyLoader
    {
        private static readonly Dictionary<string, Assembly> _loaded = new Dictionary<string, Assembly>();

        /// <summary>
        /// The library at a path (backslashes or slashes), loaded the first time it is asked for.
        /// A name that is no file, such as a resource name, gives the loaded library whose name
        /// begins it, or null.
        /// </summary>
        public static Assembly GetAssembly(string path)
        {
            string fullPath = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(fullPath))
            {
                foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (path.StartsWith(loaded.GetName().Name + ".", StringComparison.Ordinal))
                    {
                        return loaded;
                    }
                }
                return null;
            }
            lock (_loaded)
            {
                Assembly a;
                if (!_loaded.TryGetValue(fullPath, out a))
                {
                    a = Assembly.LoadFrom(fullPath);
                    _loaded.Add(fullPath, a);
                }
                return a;
            }
        }

        /// <summary>
        /// The picture embedded in a library under a name relative to a type's namespace, or null.
        /// </summary>
        public static Image GetImageFromAssemblyByType(Assembly assembly, Type type, string imageName)
        {
            return assembly == null ? null : ImageFrom(assembly.GetManifestResourceStream(type, imageName));
        }

        /// <summary>
        /// The picture embedded in a library under its full resource name, or null.
        /// </summary>
        public static Image GetImageFromAssembly(Assembly assembly, string imageName)
        {
            return assembly == null ? null : ImageFrom(assembly.GetManifestResourceStream(imageName));
        }

        private static Image ImageFrom(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using (stream)
            {
                // A copy, so the picture outlives the resource stream.
                using (Image image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
        }
    }
}
