using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Venue actions of a device by recall number (NodeManager.PossibleVenueActions and
    /// NodeManager.VenueTable).
    /// </summary>
    public class VenueActionTable
    {
        private SortedList<ushort, Action> _actions = new SortedList<ushort, Action>();

        /// <summary>
        /// The action with a recall number, or null.
        /// </summary>
        public Action this[ushort recallNumber]
        {
            get
            {
                Action a;
                return _actions.TryGetValue(recallNumber, out a) ? a : null;
            }
        }

        public int Count
        {
            get { return _actions.Count; }
        }

        public bool Contains(ushort recallNumber)
        {
            return _actions.ContainsKey(recallNumber);
        }

        /// <summary>
        /// The actions in recall number order.
        /// </summary>
        public IList<Action> Actions
        {
            get { return _actions.Values; }
        }

        public void Clear()
        {
            _actions.Clear();
        }

        /// <summary>
        /// Adds an action under its recall number, replacing any with the same number.
        /// </summary>
        public void Add(Action action)
        {
            _actions[action.RecallNumber] = action;
        }
    }
}
