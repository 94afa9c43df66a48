using System;
using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Hands out one SoundItem per sound file, so that rules and controls naming the same file
    /// play and stop the same sound. There is one instance.
    /// </summary>
    public class SoundLibrarian
    {
        private static readonly SoundLibrarian _instance = new SoundLibrarian();

        private Dictionary<string, SoundItem> _items = new Dictionary<string, SoundItem>(StringComparer.OrdinalIgnoreCase);

        private SoundLibrarian()
        {
        }

        public static SoundLibrarian Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The item for a sound file (ResType.FILE: a path on disk), made on first use. Returns
        /// null for an empty name, so callers keep "no sound".
        /// </summary>
        public SoundItem LookupResource(string resourceName, ResType resType)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                return null;
            }

            string key = resType.ToString() + "|" + resourceName;
            lock (_items)
            {
                SoundItem item;
                if (!_items.TryGetValue(key, out item))
                {
                    item = new SoundItem(resourceName, resType);
                    _items.Add(key, item);
                }
                return item;
            }
        }
    }
}
