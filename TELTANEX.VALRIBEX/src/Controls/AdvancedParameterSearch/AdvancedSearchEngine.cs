/*
 * Device search for the advanced search form. A generic base turns a typed search string into one
 * case-insensitive regex pattern and then calls CollectResults. The device engine walks the root
 * nodes of the node collection manager singleton and builds the list of matching device addresses.
 * Setting SearchString or HiQnetSearchString clears earlier results, rejects strings with default
 * bad characters, rebuilds that string's own pattern list and then collects; both pattern lists
 * are checked on every collection. The kill flag, set through KillSearch or Dispose, keeps a
 * collection from starting or ends the node walk part way through.
 */
using System;
using System.Collections.Generic;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.AccessControl;
using System.Text.RegularExpressions ;
using System.Windows.Forms ;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    public abstract class AdvancedSearchEngine<T>
	{
		#region members

		/// <summary>
		/// Filled only by BreakStringIntoRegEx, which leaves it empty for an empty string and
		/// otherwise holds a single pattern.
		/// </summary>
		protected List<string> _patternList;
		protected string _searchString;
		protected List<T> _resultNodes;

		protected AdvSearchUserChoice _userChoice;

		protected Dictionary<ushort, string> _searchStaticDeviceTypes;
        protected Dictionary<ushort, List<byte[]>> _searchReconfigDeviceTypes;

		protected string _queryExpression;

        protected List<ushort> _nodeList;
        protected List<IQNetAddress> _objList;
        protected UInt32 _nodeCount;
		protected bool _searchStringHasInvalidChars;

		/// <summary>
		/// Checked after patterns are built and before each root node is examined; it is never
		/// reset here, so once set by Dispose no later collection runs.
		/// </summary>
		protected bool _killSearch;
        bool _alreadyDisposing = false;

		#endregion

        protected bool _useUniqueStrings = true;
        
        #region constructors/dtor

        public AdvancedSearchEngine(AdvSearchUserChoice userChoice)
		{
			this._userChoice = userChoice;
			this._resultNodes = new List<T>();
            _searchStaticDeviceTypes = new Dictionary<ushort, string>();
            _searchReconfigDeviceTypes = new Dictionary<ushort, List<byte[]>>();
            _nodeList = new List<ushort>();
            this._objList = new List<IQNetAddress>();
			_searchString = String.Empty;
			_patternList = new List<string>();
			_killSearch = false;
		}

        ~AdvancedSearchEngine()
        {
			this.Dispose(false);
        }

        public void Dispose()
        {
        	this.Dispose(true);

			GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by its own flag so repeated calls do nothing; only an explicit dispose drops the
        /// user choice and raises the kill flag, because the finalizer path must not touch other
        /// objects.
        /// </summary>
        public virtual void Dispose(bool isDisposing)
        {
            if (this._alreadyDisposing)
                return;

            if (isDisposing)
            {
                this._userChoice = null;
                this._killSearch = true;
            }

            _alreadyDisposing = true; 
        }

        #endregion

        #region public interface
		/// <summary>
		/// Each slot is set to its default before the list is cleared; the node list is left alone
		/// here and only the device engine's override empties it.
		/// </summary>
		public virtual void Clear()
		{
            for (int index = 0; index < this._resultNodes.Count; index++)
			{
                this._resultNodes[index] = default(T);
            }

            this._resultNodes.Clear();
			this._searchStaticDeviceTypes.Clear();
		}

        public virtual List<T> Results
        {
            get
            {
                return this._resultNodes;
            }
        }

        public String SearchString
		{
			get
			{
				return this._searchString;
			}
			set
			{
				// A null value is ignored and leaves the old string and results in place; any
				// other value discards the current results before it is tested.
				if (value != null)
				{
					this._searchString = value;
                    this.Clear();

                    if (!BadCharTester.HasDefaultBadChars(this._searchString))
					{
						_searchStringHasInvalidChars = false;
						this._patternList = this.BreakStringIntoRegEx(this._searchString, this._patternList);

						if (this._killSearch)
							return;
					}
					else
					{
						// A rejected string leaves the pattern list from the previous accepted
						// string, but the emptied node and object lists mean callers see no
						// matches.
						_searchStringHasInvalidChars = true;
                        _nodeList.Clear();
						_objList.Clear();
						return;
					}
				
					this.CollectResults();
				}
			}
		}

        /// <summary>
        /// Same flow as the SearchString setter, except that bad characters only leave the results
        /// cleared and do not set SearchStringHasInvalidChars.
        /// </summary>
        public virtual void OnGuiSearchTextChanged(object sender, string searchString)
        {
            this.Clear();
            this._searchString = searchString;

            if (!BadCharTester.HasDefaultBadChars(searchString))
            {
                this._patternList = this.BreakStringIntoRegEx(searchString, this._patternList);

                if (this._killSearch)
                    return;

                this.CollectResults();
            }
        }

        public EMatchType ConvertDepth(Int32 depth)
		{
			return EMatchType.MatchObjLvl1;
		}

        public List<ushort> NodeList
        {
            get { return this._nodeList; }
            set
            {
                if (value != null)
                {
                    // GetRange gives the engine its own list, so later changes to the caller's
                    // list do not alter it; null is ignored.
                    this._nodeList = value.GetRange(0, value.Count);
                }
            }
        }

        public List<IQNetAddress> ObjectList
        {
            get { return this._objList; }
            set
            {
                if (value != null)
                {
                    this._objList = value.GetRange(0, value.Count);
                }
            }
        }

        public UInt32 NodeCount
        {
            get { return this._nodeCount; }
        }

		public bool SearchStringHasInvalidChars
		{
			get
			{
				return _searchStringHasInvalidChars;
			}
		}

		public bool KillSearch
		{
			get
			{
				return _killSearch;
			}
			set
			{
				_killSearch = value;
			}
		}

		public bool HasInvalidChars(string inStr)
		{
			return BadCharTester.HasDefaultBadChars(inStr);
		}

        /// <summary>
        /// Fills and returns the list passed in; a null list is returned as null and an empty input
        /// leaves it empty.
        /// </summary>
        public List<string> BreakStringIntoRegEx(string inputString, List<string> patternList)
		{
            if (patternList != null)
			{
				patternList.Clear();
                if (string.IsNullOrEmpty(inputString))
					return patternList;
				string inStr = inputString;
				char[] escSequence = new char[] { '\\', '+', '[', ']', '(', ')', '$', '^', '@', '<', '>' };

				int pos = inStr.IndexOfAny(escSequence);

				if (pos != -1)
				{
					// one of the ESCAPE CHARs has been found
					int pos2;
					// The backslash is handled first, so backslashes inserted later for the other
					// characters are not escaped a second time.
					foreach (char esc in escSequence)
					{
						pos2 = 0;
						while (pos2 != -1)
						{
							pos2 = inStr.IndexOf(esc, pos2);
							if (pos2 != -1)
							{
								inStr = inStr.Insert(pos2, @"\");
								// Skips the inserted backslash and the character it guards, so the
								// same occurrence is not found again.
								pos2 += 2;
							}
						}
					}

				}

				// Normal break into regEx -- STRING without ESCAPE chars
                if (!string.IsNullOrEmpty(inStr))
				{
                    // Spaces become ".*" and the result is wrapped in ".*", so the words must
                    // appear in order with anything between them, e.g. "gain 1+2" becomes
                    // ".*gain.*1\+2.*".
                    string[] breakstr = inStr.Split(' ');
                    inStr = String.Join(".*", breakstr);
					patternList.Add(String.Format(".*{0}.*", inStr));
				}
			}
			return patternList;
		}
		#endregion

		#region search routines
		public abstract void CollectResults(bool isLaunchedFromRuleWizard = false);
		#endregion
	}

	public class AdvDeviceSearchEngine : AdvancedSearchEngine<AdvResult<ushort>>
	{
		#region private members
		protected bool _addressOnly = false;
        protected List<string> _hiQnetPatterns;
        protected string _hiQnetSearchString;

		protected RegexOptions _patternOptions = RegexOptions.IgnoreCase;

		private List<ushort> _deleteNodeList;
        string _userSelections;
        bool _isDisposed;
		#endregion

        #region constructors/dtor

        public AdvDeviceSearchEngine(AdvSearchUserChoice choice)
			: base(choice)
        {
            base._queryExpression = @"NodeAddr\s*=\s*(\d*,)*:";

            this._hiQnetPatterns = new List<string>();
            this._hiQnetSearchString = string.Empty;

            _deleteNodeList = new List<ushort>();
        }

        public override void Dispose(bool isDisposing)
        {
            if (this._isDisposed)
                return;

        	base.Dispose(isDisposing);
            this._isDisposed = true;
        }

        #endregion

        #region public interface
        public string HiQnetSearchString
		{
			get
			{
				return this._hiQnetSearchString;
			}
			set
			{
				if (value != null)
				{
					this._hiQnetSearchString = value;
                    this.Clear();

                    if (!BadCharTester.HasDefaultBadChars(this._hiQnetSearchString))
                    {
                        // These patterns go to a separate list, so any pattern from SearchString
                        // still applies in the collection that follows.
                        this._hiQnetPatterns = this.BreakStringIntoRegEx(this._hiQnetSearchString, this._hiQnetPatterns);

                        if (this._killSearch)
                            return;

                        this.CollectResults();
                    }
                    else
                    {
                        this._nodeList.Clear();
                    }

				}
			}
		}
		#endregion


		public void OnCombinedQueryChange(string queryString, EMatchType matchType)
		{
			this._userSelections = queryString;
		}

		public List<ushort> DeletedNodeList
		{
			get { return this._deleteNodeList; }
		}


		#region search routine
        /// <summary>
        /// The result list is rebuilt from scratch but the node list only grows here; it is emptied
        /// by Clear, which both search string setters call first.
        /// </summary>
        public override void CollectResults(bool isLaunchedFromRuleWizard = false)
		{
			this._resultNodes.Clear();
            this._nodeCount = 0;
            foreach (Node root in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if (this._killSearch)
                    break;

                // From the rule wizard, devices whose class name marks them as PCM are left out;
                // otherwise every root node is examined.
                if (!isLaunchedFromRuleWizard || !TeltaNexCommon.IsPCMDevice(root.ClassName))
                {
                    if (!DeletedNodeList.Contains(root.Address))
                    {
                        // A device that is locked, or whose node manager does not allow analog
                        // write, is skipped and is not counted.
                        bool isLocked = NodeCollectionManager.Instance.IsDeviceLocked(root.Address);
                        bool isEditable = root.NodeManager.IsDoable(eNmPermissions.NmPermissionAnalogWrite);
                        if (!isLocked)
                        {
                            if (isEditable)
                            {
                                // With no user choice the full address list is used, so every
                                // remaining root node is in scope.
                                List<ushort> devices = this._userChoice.Nodes;
                                if (devices.Count == 0)
                                {
                                    devices = NodeCollectionManager.Instance.AddressList;
                                }

                                if (devices.Count <= 0 || devices.Contains(root.Address))
                                {
                                    // With patterns, a device is listed when either list matches;
                                    // with none, devices are listed only when both search strings
                                    // are empty, so a string that yields no pattern lists nothing.
                                    if (this._patternList.Count > 0 || this._hiQnetPatterns.Count > 0)
                                    {
                                        if (this.CheckDeviceProperties(root) || this.CheckHiQnetAddress(root))
                                        {
                                            this.AddNodeToResults(root, EMatchType.MatchHQ);
                                        }
                                    }
                                    else if (String.IsNullOrEmpty(this._searchString) && String.IsNullOrEmpty(this._hiQnetSearchString))
                                    {
                                        this.AddNodeToResults(root, EMatchType.MatchHQ);
                                    }

                                    // Counts every device in scope whether it matched or not.
                                    this._nodeCount++;
                                }
                            }
                        }
                    }
                }
            }
		}

		/// <summary>
		/// The address is matched in decimal, so ".*12.*" matches addresses 12, 112 and 1200.
		/// </summary>
		private bool CheckHiQnetAddress(Node devNode)
		{
			bool isMatch = false;
			foreach (string pattern in _hiQnetPatterns)
			{
				if (Regex.IsMatch(devNode.Address.ToString(), pattern, _patternOptions))
				{
					isMatch = true;
					break;
				}
			}
			return isMatch;
		}

        /// <summary>
        /// A device matches when any pattern fits its device name, product name, class name or
        /// decimal address; each pattern adds at most one to the count.
        /// </summary>
        public bool CheckDeviceProperties(Node devNode)
        {
            int matchingPatterns = 0;
            foreach (string pattern in _patternList)
            {
                if (Regex.IsMatch(devNode.DeviceName, pattern, _patternOptions))
                {
                    matchingPatterns++;
                }
                else if (Regex.IsMatch(devNode.ProductName, pattern, _patternOptions))
                {
                    matchingPatterns++;
                }
                else if (Regex.IsMatch(devNode.ClassName, pattern, _patternOptions))
                {
                    matchingPatterns++;
                }
                else if (Regex.IsMatch(devNode.Address.ToString(), pattern, _patternOptions))
                {
                    matchingPatterns++;
                }
            }
            if (matchingPatterns > 0)
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Keeps one entry per address in both the node list and the results; a repeated address
		/// only has its match type overwritten.
		/// </summary>
		private void AddNodeToResults(Node node, EMatchType type)
		{
			bool matchingResultsFound = false;

			if (!_nodeList.Contains(node.Address))
				_nodeList.Add(node.Address);


            foreach (AdvResult<ushort> anode in _resultNodes)
			{
				if (anode.Item == node.Address)
				{
					anode.MatchType = type;
					matchingResultsFound = true;
					break;
				}
			}

			if (!matchingResultsFound)
			{
                AdvResult<ushort> news = new AdvResult<ushort>(node.Address);
                news.MatchType = type;
                _resultNodes.Add(news);
			}
		}

        /// <summary>
        /// Empties the node list as well, so a new collection starts without addresses from the
        /// previous search.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            base._nodeList.Clear();
        }
		#endregion
	}
}
