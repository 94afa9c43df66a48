using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using TELTANEX.VALRIBEX.Controls.APSE;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// The parameter level of the advanced parameter search. It looks at the state variables of
    /// the objects in ObjectList that are on a device in NodeList and keeps those whose name or
    /// parameter ID matches the search text (all of them for empty text). Variables with the same
    /// class and parameter ID share one result, which holds the address of each; results are
    /// sorted by name, then parameter ID.
    /// </summary>
    public class AdvStateVariableSearchEngine : AdvancedSearchEngine<SVResult>, APSEStateVariableVisitor
    {
        /// <summary>
        /// The SearchCurveType value that means "any variable".
        /// </summary>
        private const BuddyProcessingGroups NO_CURVE_TYPE = (BuddyProcessingGroups)Int32.MaxValue;

        private RegexOptions _patternOptions = RegexOptions.IgnoreCase;
        private BuddyProcessingGroups _searchCurveType = NO_CURVE_TYPE;
        private AddressMode _addressMode = AddressMode.REGULAR_ADDRESS;
        private bool _isDisposed;

        // The object whose variables are being visited, and the buddy blocks already taken from it.
        private IQNetAddress _visitedObject;
        private List<string> _visitedBlocks = new List<string>();

        public AdvStateVariableSearchEngine(AdvSearchUserChoice userChoice)
            : base(userChoice)
        {
        }

        public override void Dispose(bool isDisposing)
        {
            if (_isDisposed)
                return;

            base.Dispose(isDisposing);
            _isDisposed = true;
        }

        /// <summary>
        /// When set to a processing block (not (BuddyProcessingGroups)Int32.MaxValue), only
        /// variables of that block that list their buddies are found. Takes effect at the next
        /// CollectResults.
        /// </summary>
        public BuddyProcessingGroups SearchCurveType
        {
            get { return _searchCurveType; }
            set { _searchCurveType = value; }
        }

        /// <summary>
        /// REGULAR_ADDRESS finds single parameters. CHANNEL_ACTIVE_ADDRESS addresses whole
        /// processing blocks: it finds only variables that list their buddies, one per block and
        /// object (the first of the block in parameter ID order). Takes effect at the next
        /// CollectResults.
        /// </summary>
        public AddressMode AddressMode
        {
            get { return _addressMode; }
            set { _addressMode = value; }
        }

        /// <summary>
        /// Rebuilds Results from the objects in ObjectList whose device is in NodeList. Busy and
        /// unknown devices are skipped; text with bad characters finds nothing. Stops early when
        /// KillSearch is set.
        /// </summary>
        public override void CollectResults(bool isLaunchedFromRuleWizard = false)
        {
            _resultNodes.Clear();

            if (_searchStringHasInvalidChars)
                return;

            // With no pattern only empty text matches, as in the device level.
            if (_patternList.Count == 0 && !String.IsNullOrEmpty(_searchString))
                return;

            foreach (IQNetAddress objectAddress in _objList.ToArray())
            {
                if (_killSearch)
                    break;

                if (objectAddress == null || !_nodeList.Contains(objectAddress.node))
                    continue;

                Node node = NodeCollectionManager.Instance.GetNodeByAddress(objectAddress.node);
                if (node == null || node.Busy)
                    continue;

                _visitedObject = objectAddress;
                _visitedBlocks.Clear();
                VALRIBEXObjectFinder.FindObjectStateVariables(objectAddress, this);
            }
            _visitedObject = null;

            _resultNodes.Sort(CompareResults);
        }

        /// <summary>
        /// Called by VALRIBEXObjectFinder with each state variable of the object being searched,
        /// in parameter ID order.
        /// </summary>
        void APSEStateVariableVisitor.Visit(StateVariable sv)
        {
            if (_killSearch || sv == null)
                return;

            if (!MatchesBlock(sv) || !MatchesText(sv))
                return;

            AddStateVariableToResults(sv);
        }

        private bool MatchesText(StateVariable sv)
        {
            if (_patternList.Count == 0)
                return true;

            string id = sv.ID.ToString(CultureInfo.InvariantCulture);
            foreach (string pattern in _patternList)
            {
                if ((sv.Name != null && Regex.IsMatch(sv.Name, pattern, _patternOptions))
                    || Regex.IsMatch(id, pattern, _patternOptions))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies SearchCurveType and AddressMode. In channel-active addressing a block is taken
        /// once per object: a variable listing the same buddies as one already taken is skipped.
        /// </summary>
        private bool MatchesBlock(StateVariable sv)
        {
            bool needsBuddies = _searchCurveType != NO_CURVE_TYPE
                || _addressMode == AddressMode.CHANNEL_ACTIVE_ADDRESS;
            if (!needsBuddies)
                return true;

            ISVBuddiesBase buddy = sv as ISVBuddiesBase;
            if (buddy == null)
                return false;
            if (_searchCurveType != NO_CURVE_TYPE && buddy.MyBuddyGroup != _searchCurveType)
                return false;

            string block = BlockKey(sv);
            if (block == null)
                return false;

            if (_addressMode == AddressMode.CHANNEL_ACTIVE_ADDRESS)
            {
                if (_visitedBlocks.Contains(block))
                    return false;
                _visitedBlocks.Add(block);
            }
            return true;
        }

        /// <summary>
        /// A text naming the variable's block and its buddies, or null when it lists none.
        /// </summary>
        private static string BlockKey(StateVariable sv)
        {
            ISVBuddiesEx buddiesEx = sv as ISVBuddiesEx;
            if (buddiesEx != null && buddiesEx.MySVBuddiesEx != null && buddiesEx.MySVBuddiesEx.Length > 0)
            {
                List<string> parts = new List<string>();
                foreach (BuddyInfo info in buddiesEx.MySVBuddiesEx)
                {
                    if (info != null)
                        parts.Add(info.ObjectID + ":" + info.SVID);
                }
                parts.Sort(StringComparer.Ordinal);
                return buddiesEx.MyBuddyGroup + "/" + String.Join(",", parts.ToArray());
            }

            ISVBuddies buddies = sv as ISVBuddies;
            if (buddies != null && buddies.MySVBuddies != null && buddies.MySVBuddies.Length > 0)
            {
                int[] ids = (int[])buddies.MySVBuddies.Clone();
                Array.Sort(ids);
                List<string> parts = new List<string>();
                foreach (int id in ids)
                {
                    parts.Add(id.ToString(CultureInfo.InvariantCulture));
                }
                return buddies.MyBuddyGroup + "/" + String.Join(",", parts.ToArray());
            }
            return null;
        }

        private void AddStateVariableToResults(StateVariable sv)
        {
            SVAddress key = new SVAddress(0, sv.ClassID, sv.ID);

            SVResult result = null;
            foreach (SVResult existing in _resultNodes)
            {
                if (existing.Id == key.Address)
                {
                    result = existing;
                    break;
                }
            }
            if (result == null)
            {
                result = new SVResult(sv);
                result.MatchType = EMatchType.MatchSV;
                _resultNodes.Add(result);
            }

            SVAddress address = new SVAddress(_visitedObject.node, _visitedObject.Obj, sv.ID);
            result.AddItem(address.Address, address);
        }

        private static int CompareResults(SVResult first, SVResult second)
        {
            int result = String.Compare(first.Name, second.Name, StringComparison.CurrentCultureIgnoreCase);
            if (result == 0)
            {
                result = first.SVId.CompareTo(second.SVId);
            }
            return result;
        }
    }
}
