/*
 * Keeps a browser-style history in two lists used as stacks, each with its last element as the
 * top. The top of the backward list is the page currently shown. Update pushes a new current page
 * and drops any forward history. The Navigate methods move one item between the lists and then
 * make the new backward top navigate through the given navigator. Every change raises
 * BrowserPathChanged.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// BrowserHistory
    /// </summary>
    public partial class BrowserHistory
    {
        /// <summary>
        /// The top is the current page, and the entries below it are the pages Back can return to.
        /// </summary>
        private List<BrowserHistoryItem> _backwardStack = new List<BrowserHistoryItem>();
        private List<BrowserHistoryItem> _forwardStack = new List<BrowserHistoryItem>();

        /// <summary>
        /// Clearing the forward list means that a fresh navigation after going back discards the
        /// pages that were ahead.
        /// </summary>
        public void Update(ushort address, string tag, string destPanel, string destFormId)
        {
            _backwardStack.Add(new BrowserHistoryItem(address, tag, destPanel, destFormId));
            _forwardStack.Clear();
            OnBrowserPathChanged();
        }

        /// <summary>
        /// Needs at least two entries, because the top is the current page and at least one entry
        /// must remain to go to. Returns whether Back is still possible afterwards. With three
        /// entries it moves one and returns true, with two it moves one and returns false, and with
        /// one it does nothing and returns false.
        /// </summary>
        public bool NavigateBackward(IBrowserNavigator navigator)
        {
            int backwardCount = _backwardStack.Count;

            if (backwardCount > 1)
            {
                // Move last one to forward stack
                _forwardStack.Add(_backwardStack[backwardCount - 1]);

                // Remove last one from backward stack
                _backwardStack.RemoveAt(backwardCount - 1);

                // Navigate to new last in backward stack
                _backwardStack[_backwardStack.Count - 1].Navigate(navigator);

                OnBrowserPathChanged();

                backwardCount = _backwardStack.Count;
            }

            return (backwardCount > 1) ? true : false;
        }

        /// <summary>
        /// Returns true only when an item was actually moved back onto the backward list.
        /// </summary>
        public bool NavigateForward(IBrowserNavigator navigator)
        {
            int forwardCount = _forwardStack.Count;
            bool rtn = false;

            if (forwardCount > 0)
            {
                // Move last one to backward stack
                _backwardStack.Add(_forwardStack[forwardCount - 1]);

                // Remove last one from forward stack
                _forwardStack.RemoveAt(forwardCount - 1);

                // Navigate to new last in backward stack
                _backwardStack[_backwardStack.Count - 1].Navigate(navigator);

                OnBrowserPathChanged();

                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// Returns the live list, so any change a caller makes alters the history directly.
        /// </summary>
        public List<BrowserHistoryItem> BackwardStack
        {
            get { return _backwardStack; }
        }

        public bool IsBackwardAvailable
        {
            get { return (_backwardStack.Count > 1) ? true : false; }
        }

        public List<BrowserHistoryItem> ForwardStack
        {
            get { return _forwardStack; }
        }

        public bool IsForwardAvailable
        {
            get { return (_forwardStack.Count > 0) ? true : false; }
        }

        public BrowserHistoryItem CurrentBackItem
        {
            get
            {
                if (_backwardStack.Count > 0)
                    return _backwardStack[_backwardStack.Count - 1];

                return null;
            }
        }

        public BrowserHistoryItem CurrentForwardItem
        {
            get
            {
                if (_forwardStack.Count > 0)
                    return _forwardStack[_forwardStack.Count - 1];

                return null;
            }
        }

        protected void OnBrowserPathChanged()
        {
            if (BrowserPathChanged != null)
                BrowserPathChanged(this);
        }
    }
}
