namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// One criterion of the advanced parameter search: which part of a device, object or state
    /// variable it looks at (FilterType) and the test itself (Filter). The search engine sorts
    /// filters into its device, object and state-variable chains by FilterType and calls Filter
    /// with the Node, Storage.Object or StateVariable it is looking at.
    /// </summary>
    public class APSSearchFilter
    {
        private TeltaNexAdvSrchFilterTypes _filterType;
        private APSSearchFilterHandler _test;

        /// <param name="filterType">The part of an item the filter looks at</param>
        /// <param name="test">The test; null accepts nothing</param>
        public APSSearchFilter(TeltaNexAdvSrchFilterTypes filterType, APSSearchFilterHandler test)
        {
            _filterType = filterType;
            _test = test;
        }

        /// <summary>
        /// The part of an item this filter looks at.
        /// </summary>
        public TeltaNexAdvSrchFilterTypes FilterType
        {
            get { return _filterType; }
        }

        /// <summary>
        /// True when the item meets the criterion. Items of a kind the filter does not know fail.
        /// </summary>
        public virtual bool Filter(object obj)
        {
            if (_test == null || obj == null)
            {
                return false;
            }
            return _test(obj);
        }
    }
}
