/*
 * A browser history item that records a venue path and, when replayed, asks the navigator to go to
 * that venue. Equality and copying work on the path alone.
 */
using System;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// VenueBrowserItem
    /// 
    /// Navigates to a specified Venue Address or Scene.
    /// </summary>
    public class VenueBrowserItem : IBrowserItem
    {
        private string _venuePath;

        public VenueBrowserItem(string venuePath)
        {
            _venuePath = venuePath;
        }

        #region IBrowserItem Members

        public IBrowserItem Copy()
        {
            return new VenueBrowserItem(_venuePath);
        }

        public bool Equals(IBrowserItem browserItem)
        {
            VenueBrowserItem item = browserItem as VenueBrowserItem;

            // Only another VenueBrowserItem whose path compares equal is a match; any other item
            // type, or null, returns false.
            if (item != null && _venuePath.CompareTo(item._venuePath) == 0)
            {
                return true;
            }

            return false;
        }

        public bool Navigate(IBrowserNavigator iNav)
        {
            // Returns the navigator's own success result.
            return iNav.NavigateToVenue(_venuePath);
        }

        public void UpdateAddress(UInt16 oldAddress, UInt16 newAddress)
        {
            // Not applicable
        }

        #endregion
        public string VenuePath
        {
            get { return _venuePath; }
        }
    }
}
