using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The program-wide objects the parts hand each other by name (preferences, commands). The
    /// program's preferences ("Preferences", "SortedPreferences") are there from the start; a
    /// name nobody registered gives null.
    /// </summary>
    public class DeskTopCollection
    {
        private static DeskTopCollection _instance = new DeskTopCollection();
        private Dictionary<string, object> _items = new Dictionary<string, object>();

        private DeskTopCollection()
        {
            _items["Preferences"] = new Preferences();
            _items["SortedPreferences"] = new SortedPreferences();
        }

        public static DeskTopCollection Instance
        {
            get { return _instance; }
        }

        public object this[string name]
        {
            get
            {
                lock (_items)
                {
                    object item;
                    return _items.TryGetValue(name, out item) ? item : null;
                }
            }
            set
            {
                lock (_items)
                {
                    _items[name] = value;
                }
            }
        }
    }
}
