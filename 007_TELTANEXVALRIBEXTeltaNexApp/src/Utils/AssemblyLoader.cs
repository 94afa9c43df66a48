using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Loads plug-in libraries by path, each once.
    /// </summary>
    public static class AssemblyLoader
    {
        private static readonly Dictionary<string, Assembly> _loaded = new Dictionary<string, Assembly>();

        /// <summary>
        /// The library at a path (backslashes or slashes), loaded the first time it is asked for.
        /// </summary>
        public static Assembly GetAssembly(string path)
        {
            string fullPath = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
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
    }
}
