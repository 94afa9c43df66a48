using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
     /// <summary>
    /// History of control framework path
    /// </summary>
    public partial class BrowserHistory
    {
        /// <summary>
        /// Maximum number of entries. When the list is full, the oldest entry is dropped.
        /// </summary>
        private readonly int HISTORY_SIZE = 40;
        private List<IBrowserItem> _browserItems;
        private IBrowserItem _currentItem;
        private string _venueName = "";
        /// <summary>
        /// True while NavigateTo runs. Add ignores calls made during navigation, so going back or
        /// forward neither re-records the target nor cuts the forward list.
        /// </summary>
        private bool _isNavigating = false;
        private System.Drawing.Point _venuePosition;
        private TELTANEX.VALRIBEX.Storage.IBrowserNavigator _navigator;

        /// <summary>
        /// Event raised after a new item has been added to the history
        /// </summary>
        public event BrowserPathChangedDelegate BrowserPathChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowserHistory"/> class.
        /// </summary>
        /// <param name="nav">The navigator.</param>
        public BrowserHistory(TELTANEX.VALRIBEX.Storage.IBrowserNavigator nav)
        {
            this._navigator = nav;
            this._browserItems = new List<IBrowserItem>(HISTORY_SIZE);
        }

        /// <summary>
        /// Gets or sets the name of the venue.
        /// </summary>
        /// <value>The name of the venue.</value>
        public string VenueName
        {
            get { return _venueName; }
            set { _venueName = value; }
        }

        /// <summary>
        /// Gets or sets the venue position.
        /// </summary>
        /// <value>The venue position.</value>
        public System.Drawing.Point VenuePosition
        {
            get { return _venuePosition; }
            set { _venuePosition = value; }
        }

        /// <summary>
        /// Gets whether there is an earlier item in the history to navigate to.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                // Index 0 is the oldest entry, so nothing lies before it.
                return (_currentItem != null && (_browserItems.IndexOf(_currentItem) > 0));
            }
        }

        /// <summary>
        /// Gets whether there is a later item in the history to navigate to.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                return (_currentItem != null && (_browserItems.IndexOf(_currentItem) < _browserItems.Count - 1));
            }
        }

        /// <summary>
        /// Navigating home depends on the current item, the startup panel of the
        /// current logged in user, and whether the current item is already the
        /// root workgroup
        /// </summary>
        public bool CanGoHome
        {
            get
            {
                if (_currentItem != null)
                {
                    // check first if current item is a panelbrowseritem
                    // and user defines a startup form and that form is different from
                    // the current form.
                    PanelBrowserItem panelBrowseItem = _currentItem as PanelBrowserItem;
                    // The startup-panel rule applies only to panel items, and only when the user's
                    // home is their startup panel.
                    if (panelBrowseItem != null &&
                       TELTANEX.VALRIBEX.Storage.AccessControlManager.CurrentSession.CurrentUser.IsStartUpPanelHome)
                    {
                        Storage.FormId startId = TELTANEX.VALRIBEX.Storage.FormId.FromString(
                            TELTANEX.VALRIBEX.Storage.AccessControlManager.CurrentSession.CurrentUser.StartupPanel);
                        if (startId == null)
                        {
                            // if startup panel is invalid, it means no startup panel
                            // was selected by the user earlier.
                            // therefore, the home designer is enabled.
                            return true;
                        }
                        else if (panelBrowseItem.FormState.FormId.Equals(startId))
                        {
                            // if start id is the same as the current form id, then
                            // no node.
                            return false;
                        }
                    }

                    // check to see if we are already in workgroup level.
                    VenueBrowserItem venueItem = _currentItem as VenueBrowserItem;
                    if (venueItem != null &&
                       venueItem.VenuePath == TeltaNexStrings.ROOT_WORKGROUP)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Afterwards CanGoBack, CanGoForward and CanGoHome are all false until the next Add.
            _browserItems.Clear();
            _currentItem = null;
        }

        /// <summary>
        /// Updates the address.
        /// </summary>
        /// <param name="oldAddress">The old address.</param>
        /// <param name="newAddress">The new address.</param>
        public void UpdateAddress(ushort oldAddress, ushort newAddress)
        {
            foreach (IBrowserItem item in this._browserItems)
            {
                item.UpdateAddress(oldAddress, newAddress);
            }
        }

        public void UpdateCurrentFormType(TELTANEX.VALRIBEX.Storage.FormTypes formType)
        {
            PanelBrowserItem panelBrowseItem = _currentItem as PanelBrowserItem;
            if (panelBrowseItem != null)
                panelBrowseItem.FormType = formType;
        }

        /// <summary>
        /// Adds the specified browser item.
        /// </summary>
        /// <param name="browserItem">The browser item.</param>
        public void Add(IBrowserItem browserItem)
        {
            if (browserItem == null)
                return;

            // Adding the current item again does nothing, so the same location is never stored
            // twice in a row.
            if (_isNavigating || 
                (_currentItem != null && _currentItem.Equals(browserItem)))
                return;

            // When the current item is not the last one, the entries after it are dropped first.
            // For example, A,B,C with B current becomes A,B,D after Add(D).
            if (_browserItems.Count > 0 && _browserItems[_browserItems.Count - 1] != _currentItem)
            {
                //Clear forward list when going to a different item
                int start = _browserItems.IndexOf(_currentItem) + 1;
                _browserItems.RemoveRange(start, _browserItems.Count - start);
            }

            // With 40 entries, the oldest is removed, so the count stays at 40.
            if (_browserItems.Count >= HISTORY_SIZE)
            {
                //Remove one from the start of the list
                _browserItems.RemoveAt(0);
            }

            _browserItems.Add(browserItem);
            _currentItem = browserItem;

            // Raised only when an item was actually appended.
            if (BrowserPathChanged != null)
                BrowserPathChanged.Invoke(this);
        }

        /// <summary>
        /// Goes the back.
        /// </summary>
        public void GoBack()
        {
            bool success = false;
            // NavigateTo removes a target that fails, so the next pass tries the next earlier
            // item. The loop stops on the first success or when nothing earlier remains.
            while (!success && this.CanGoBack)
            {
                int index = _browserItems.IndexOf(_currentItem);

                IBrowserItem item = _browserItems[index - 1];
                success = NavigateTo(item);
            }

            // Raised even when no navigation took place.
            if (BrowserPathChanged != null)
                BrowserPathChanged.Invoke(this);
        }

        /// <summary>
        /// Goes the forward.
        /// </summary>
        public void GoForward()
        {
            bool success = false;
            // After a failed target is removed, the item that followed it moves into index + 1 and
            // is tried next.
            while (!success && this.CanGoForward)
            {
                int index = _browserItems.IndexOf(_currentItem);

                IBrowserItem item = _browserItems[index + 1];
                success = NavigateTo(item);
            }

            if (BrowserPathChanged != null)
                BrowserPathChanged.Invoke(this);
        }

        /// <summary>
        /// Navigates to an item in the list.
        /// </summary>
        /// <param name="browserItem">The browser item.</param>
        /// <returns></returns>
        private bool NavigateTo(IBrowserItem browserItem)
        {
            if (browserItem == null)
                return false;

            _isNavigating = true;

            bool success = browserItem.Navigate(_navigator);
            if (success)
            {
                _currentItem = browserItem;
            }
            else
            {
                // A failed item is removed, so it is never offered again and the current item
                // stays unchanged.
                _browserItems.Remove(browserItem);
            }

            _isNavigating = false;

            return success;
        }
    }
}
