using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Objects the host program hands to the parts by name (for example "HelpNameSpace"); null
    /// for a name it did not set.
    /// </summary>
    public class DeskTopCollection
    {
        private static readonly DeskTopCollection _instance = new DeskTopCollection();
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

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
