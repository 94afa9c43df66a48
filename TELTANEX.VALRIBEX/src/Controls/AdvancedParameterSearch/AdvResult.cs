/*
 * Holds one advanced-search result: a name, an id, a single item, accumulated match flags and a
 * dictionary of items keyed by ulong id. Subclasses set _id and _name in their own constructors.
 * Callers then fill the dictionary with AddItem and read it back through GetItem, Contains or
 * Values.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    public class AdvResult<T> : IAdvSearchResult<T>
    {
        protected ulong _id;
        protected T _item;
        protected EMatchType _matchType;
        protected Dictionary<ulong, T> _itemDict;
        protected string _name;

        public AdvResult()
        {
            _itemDict = new Dictionary<ulong, T>();
            _matchType = EMatchType.MatchNone;
        }

        /// <summary>
        /// Leaves _itemDict null; of the dictionary members, only AddItem and GetItem check for
        /// that.
        /// </summary>
        public AdvResult(T item)
        {
            _item = item;
            _matchType = EMatchType.MatchNone;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // A null or empty name is ignored, so the previous name stays.
                if (!string.IsNullOrEmpty(value))
                {
                    _name = value;
                }
            }
        }

        public bool Contains(ulong id)
        {
            return _itemDict.ContainsKey(id);
        }

        public T Item
        {
            get { return _item; }
            set
            {
                if (value != null)
                {
                    _item = value;
                }
            }
        }

        public EMatchType MatchType
        {
            get { return _matchType; }
            // The new value is ORed into the stored flags, so an assignment never clears a flag
            // that is already set.
            set { _matchType |= value; }
        }

        public virtual void AddItem(ulong id, T item)
        {
            // If the id is already present, the first item is kept.
            if (_itemDict != null && !_itemDict.ContainsKey(id))
            {
                _itemDict.Add(id, item);
            }
        }

        public virtual T GetItem(ulong id)
        {
            // Returns default(T) when the dictionary is null or the id is absent.
            T retVal = default(T);
            if (_itemDict != null)
            {
                _itemDict.TryGetValue(id, out retVal);
            }
            return retVal;
        }

        public Dictionary<ulong, T> Values
        {
            get { return _itemDict; }
        }

        public ulong Id
        {
            get { return _id; }
        }
    }
}
