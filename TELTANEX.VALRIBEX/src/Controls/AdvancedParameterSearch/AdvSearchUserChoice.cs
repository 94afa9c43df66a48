using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// To hold the user settings for combined search. This way, if a user made a search, inspected the results,
    /// and then decided to refine it again, he changes the search strings in some grids. By doing so, he would
    /// never be able to use the HQ or Obj1 Drop down based result sets that he did. So instead of resetting
    /// the result set of all the grids before starting another search, we would allow him to retain his choice.
    /// 
    /// This is also helpful if he performed a search on the H-Q, found results, clicked on one of the devices in
    /// that result set, went to the object lvl 1 and performed a search, found result, clicked on one of the objects,
    /// then went to SV tab and made a search, and wanted to make change in the device --> Obj1 --> sv name. For all
    /// these, he should be able to use combined search
    /// </summary>
    public class AdvSearchUserChoice
    {
        #region Event handlers

        public event AdvSearchUserChoiceChangedHandler UserChoiceChanged;

        #endregion Event handlers

        #region Private members

        /// <summary>
        /// The "new" lists hold the current picks, and _oldNodeList holds the node picks from
        /// before the last Nodes set. The old list lets the engine see the move from one selected
        /// device to another.
        /// </summary>
        List<ushort> _newNodeList;

        List<IQNetAddress> _newObjectList;

        List<SVAddress> _newSVList;

        List<ushort> _oldNodeList;

        #endregion Private members

        #region Constructor

        public AdvSearchUserChoice()
        {
        }

        #endregion Constructor

        #region Publics

        #endregion Publics 

        #region Properties

        public List<ushort> Nodes
        {
            get
            {
                if (_newNodeList == null)
                    _newNodeList = new List<ushort>();
                return _newNodeList;
            }
            set
            {
                // Both lists are copied, so the caller's list and the stored picks never share one
                // instance. Passing null throws.
                _oldNodeList = Nodes.GetRange(0, Nodes.Count);
                _newNodeList = value.GetRange(0, value.Count);

                // Every set raises a change event, even when the contents did not change. MatchHQ
                // then triggers a search in the engine.
                if (UserChoiceChanged != null)
                    UserChoiceChanged(EMatchType.MatchHQ);
            }
        }

        public List<ushort> OldNodes
        {
            get
            {
                if (_oldNodeList == null)
                    _oldNodeList = new List<ushort>();
                return _oldNodeList;
            }
        }

        public List<IQNetAddress> Objects
        {
            get
            {
                if (_newObjectList == null)
                    _newObjectList = new List<IQNetAddress>();
                return _newObjectList;
            }
            set
            {
                _newObjectList = value.GetRange(0, value.Count);

                if (UserChoiceChanged != null)
                    UserChoiceChanged(EMatchType.MatchObjLvl1);
            }
        }

        public List<SVAddress> Parameters
        {
            get
            {
                if (_newSVList == null)
                    _newSVList = new List<SVAddress>();

                return _newSVList;
            }
            set
            {
                _newSVList = value.GetRange(0, value.Count);

                if (UserChoiceChanged != null)
                    UserChoiceChanged(EMatchType.MatchSV);
            }
        }

        /// <summary>
        /// Clears the lists in place through the getters, so no change event is raised. Anyone
        /// holding a list got from these properties sees it become empty.
        /// </summary>
        public void Clear()
        {
            Nodes.Clear();
            OldNodes.Clear();
            Objects.Clear();
            Parameters.Clear();
        }

        /// <summary>
        /// This re-raises the match type carried by the selected row without storing anything.
        /// Handlers read the current lists themselves.
        /// </summary>
        public void DataSelectionChanged(AdvResult<string> info)
        {
            if (UserChoiceChanged != null)
                UserChoiceChanged(info.MatchType);
        }
        #endregion Properties
    }
}
