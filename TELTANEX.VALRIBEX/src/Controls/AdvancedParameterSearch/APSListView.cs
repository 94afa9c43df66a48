/*
 * Base list view shared by the three search lists. A mouse-down handler records whether Shift was
 * held, and that flag decides which of the two selection events reports to the overridable
 * SelectedIndicesChanged. In virtual mode, every row is fetched through the overridable
 * GetItemAt(int). State changes from the paired APSTextBox can empty the list, while the engine
 * and the stop flag are only stored here.
 */
using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary> Base ListView for APS that reduces the implementation required by the APS lists.
    /// Sets up a details view with full-row selection, forwards virtual item retrieval to GetItemAt,
    /// and reports selection changes through SelectedIndicesChanged.
    /// Empties itself when its search text box reports bad input or results.
    /// </summary>
    public class APSListView : ListView, IDisposable
    {
        protected APSTextBox _searchText;
        protected TextBox _selectionText;
        protected AdvParameterSearchEngine _searchEngine;
        /// <summary>
        /// Static, so one value is shared by every APSListView and subclass instance rather than
        /// kept per list.
        /// </summary>
        protected static bool _ignoreSelections = false;
        protected bool _killSearch = false;
        protected bool useVirtualIndexChanged = false;
        protected bool _ascendingSort = true;
        protected bool _mouseDown = false;
        protected ListViewItem[] viewCache;
        protected int firstItem;
        protected bool _itemClickedOn = false;

        public APSListView()
        {
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
            this.MouseDown += new MouseEventHandler(APSListView_MouseDown);

            SelectedIndexChanged += new EventHandler(APSListView_SelectedIndexChanged);
            VirtualItemsSelectionRangeChanged += new ListViewVirtualItemsSelectionRangeChangedEventHandler(APSListView_VirtualItemsSelectionRangeChanged);
            RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(APSListView_RetrieveVirtualItem);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _searchEngine = null;
                _searchText = null;
                viewCache = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Uses ListView's hit test GetItemAt(x, y), not the virtual-row GetItemAt(int).
        /// _itemClickedOn ends true for a click on an unselected row or a plain click on a selected
        /// row. It ends false for a click on empty space or a Ctrl+click on a selected row.
        /// </summary>
        void APSListView_MouseDown(object sender, MouseEventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Shift) != 0)
            {
                useVirtualIndexChanged = true;
            }
            else
            {
                useVirtualIndexChanged = false;
            }
            _mouseDown = true;
            ListViewItem itemUnderMouse = GetItemAt(e.X, e.Y);
            if (itemUnderMouse != null)
            {
                if (itemUnderMouse.Selected)
                {
                    if ((Control.ModifierKeys & Keys.Control) != 0)
                    {
                        _itemClickedOn = false;
                    }
                    else
                    {
                        _itemClickedOn = true;
                    }
                }
                else
                {
                    _itemClickedOn = true;
                }
            }
            else
            {
                _itemClickedOn = false;
            }
        }

        /// <summary>
        /// Example: a Shift+click covering rows 2 to 5 sets useVirtualIndexChanged to true, so this
        /// handler reports the range while the single-index handler stays silent.
        /// </summary>
        void APSListView_VirtualItemsSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {
            if (useVirtualIndexChanged)
            {
                SelectedIndicesChanged(SelectedIndices);
            }
        }

        void APSListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!useVirtualIndexChanged)
            {
                SelectedIndicesChanged(SelectedIndices);
            }
        }

        protected virtual void SelectedIndicesChanged(ListView.SelectedIndexCollection selectedIndices) {}

        /// <summary>
        /// basically copies the default code from the virtual list box sample, since needing it is non-trivial.
        /// </summary>
        void APSListView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {            
            e.Item = GetItemAt(e.ItemIndex);
        }

        /// <summary>
        /// The default throws NotImplementedException, so a subclass running in VirtualMode that
        /// does not override this fails on the first row the control requests.
        /// </summary>
        protected virtual ListViewItem GetItemAt(int itemIndex)
        {
            throw new NotImplementedException("GetItemAt needs to be implemented for the virtual list box code to work.");
        }


        /// <summary>
        /// InvalidChars, InvalidString, BadResults and any unlisted state empty the list; Disabled,
        /// None, Normal and WhiteSpace leave the rows as they are.
        /// </summary>
        private void _searchText_StateChange(TextBoxState newState)
        {
            switch (newState)
            {
                case TextBoxState.Disabled:
                case TextBoxState.None:
                case TextBoxState.Normal:
                case TextBoxState.WhiteSpace:
                    break;
                case TextBoxState.InvalidChars:
                case TextBoxState.InvalidString:
                case TextBoxState.BadResults:
                default:
                    Empty();
                    break;
            }
        }



        /// <summary>
        /// Does nothing here; APSControl calls it on each list when the engine reports new results.
        /// </summary>
        public virtual void OnSearchResultsChanged()
        {
            
        }

        /// <summary>
        /// Setting VirtualListSize to 0 hides every row; this method changes nothing else.
        /// </summary>
        public virtual void Empty()
        {
            this.VirtualListSize = 0;
        }
        public APSTextBox SearchTextBox
        {
            get
            {
                return _searchText;
            }
            // The previous box is unhooked before the new one is hooked, so a list follows one box
            // at a time and setting the same box twice still leaves one subscription. Null
            // detaches the current box.
            set
            {
                if (value != null)
                {
                    if (_searchText != null)
                    {
                        _searchText.StateChanged -= _searchText_StateChange;
                    }
                    _searchText = value;
                    _searchText.StateChanged += new StateChangedHandler(_searchText_StateChange);
                }
                else
                {
                    if (_searchText != null)
                    {
                        _searchText.StateChanged -= _searchText_StateChange;
                        _searchText = null;
                    }
                }
            }
        }

        public AdvParameterSearchEngine SearchEngine
        {
            get
            {
                return _searchEngine;
            }
            set
            {
                if (value != null)
                {
                    _searchEngine = value;
                }
                else
                {
                    _searchEngine = null;
                }
            }
        }

        /// <summary>
        /// APSControl sets this to true when its parent form closes; nothing in this class reads
        /// it.
        /// </summary>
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

    }
}
