using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TELTANEX.VALRIBEX.Controls.APSE;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// The object level of the advanced parameter search. It walks the objects of the devices in
    /// NodeList and keeps those whose name or address ("b2.b1.b0") matches the search text (all
    /// of them for empty text). Objects of the same class at the same object address on several
    /// devices share one result, which holds the address of each. ObjectList then holds the
    /// address of every matching object, for the state-variable level.
    /// </summary>
    public class AdvObjectSearchEngine : AdvancedSearchEngine<TeltaNexObjectResult>, APSEObjectVisitor
    {
        /// <summary>
        /// The SearchCurveType value that means "any object".
        /// </summary>
        private const BuddyProcessingGroups NO_CURVE_TYPE = (BuddyProcessingGroups)Int32.MaxValue;

        private RegexOptions _patternOptions = RegexOptions.IgnoreCase;
        private BuddyProcessingGroups _searchCurveType = NO_CURVE_TYPE;
        private bool _isDisposed;

        public AdvObjectSearchEngine(AdvSearchUserChoice userChoice)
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
        /// objects holding a state variable of that block are found, so a graph's curve can be
        /// addressed. Takes effect at the next CollectResults.
        /// </summary>
        public BuddyProcessingGroups SearchCurveType
        {
            get { return _searchCurveType; }
            set { _searchCurveType = value; }
        }

        /// <summary>
        /// Rebuilds Results and ObjectList from the devices in NodeList. Busy and unknown devices
        /// are skipped; text with bad characters finds nothing. Stops early when KillSearch is
        /// set.
        /// </summary>
        public override void CollectResults(bool isLaunchedFromRuleWizard = false)
        {
            _resultNodes.Clear();
            _objList.Clear();

            if (_searchStringHasInvalidChars)
                return;

            // With no pattern only empty text matches, as in the device level.
            if (_patternList.Count == 0 && !String.IsNullOrEmpty(_searchString))
                return;

            foreach (ushort nodeAddress in _nodeList.ToArray())
            {
                if (_killSearch)
                    break;

                Node node = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddress);
                if (node == null || node.Busy)
                    continue;

                VALRIBEXObjectFinder.FindNodeObjects(nodeAddress, this);
            }
        }

        /// <summary>
        /// Called by VALRIBEXObjectFinder with each object of a device being searched.
        /// </summary>
        void APSEObjectVisitor.Visit(Storage.Object obj)
        {
            if (_killSearch)
                return;

            if (!MatchesCurveType(obj) || !MatchesText(obj))
                return;

            AddObjectToResults(obj);
        }

        private bool MatchesText(Storage.Object obj)
        {
            if (_patternList.Count == 0)
                return true;

            string address = FormatObjectAddress(obj.Address);
            foreach (string pattern in _patternList)
            {
                if ((obj.Name != null && Regex.IsMatch(obj.Name, pattern, _patternOptions))
                    || Regex.IsMatch(address, pattern, _patternOptions))
                {
                    return true;
                }
            }
            return false;
        }

        private bool MatchesCurveType(Storage.Object obj)
        {
            if (_searchCurveType == NO_CURVE_TYPE)
                return true;

            foreach (StateVariable sv in obj.StateVariables.IDOrderedCollection)
            {
                ISVBuddiesBase buddy = sv as ISVBuddiesBase;
                if (buddy != null && buddy.MyBuddyGroup == _searchCurveType)
                    return true;
            }
            return false;
        }

        private void AddObjectToResults(Storage.Object obj)
        {
            IQNetAddress address = obj.IQAddress;

            TeltaNexObjectResult result = null;
            foreach (TeltaNexObjectResult existing in _resultNodes)
            {
                if (existing.ObjId == obj.Address && existing.ObjClassId == obj.ClassID)
                {
                    result = existing;
                    break;
                }
            }
            if (result == null)
            {
                result = new TeltaNexObjectResult(obj);
                result.MatchType = EMatchType.MatchObjLvl1;
                _resultNodes.Add(result);
            }

            // Node, virtual device and object address together name one object.
            ulong key = ((ulong)address.node << 40) | ((ulong)address.vd << 32) | address.Obj;
            result.AddItem(key, address);

            if (!_objList.Contains(address))
                _objList.Add(address);
        }

        /// <summary>
        /// The object address as shown to the user: its low three bytes, high byte first.
        /// </summary>
        private static string FormatObjectAddress(uint address)
        {
            FourByte fb = new FourByte(address);
            return fb.b2 + "." + fb.b1 + "." + fb.b0;
        }
    }
}
