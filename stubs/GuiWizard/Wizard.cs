// Stand-in for the Gui.Wizard library: a wizard control that pages through its WizardPages
// with Back, Next/Finish, Cancel and Help buttons along its bottom edge.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Gui.Wizard
{
    /// <summary>
    /// Shows one of its pages at a time. Next leaves the page through its CloseFromNext event
    /// (whose handler may pick another page or cancel) and shows the following page through
    /// ShowFromNext; Back does the same with CloseFromBack/ShowFromBack. Next on a finish page
    /// closes the form that holds the wizard with OK, Cancel closes it with Cancel.
    /// </summary>
    public class Wizard : UserControl
    {
        private readonly PageCollection _pages;
        private readonly Panel _buttonPanel;
        private readonly Button _backButton;
        private readonly Button _nextButton;
        private readonly Button _cancelButton;
        private readonly Button _helpButton;
        private WizardPage _page;

        /// <summary>Raised by Cancel; setting Cancel keeps the wizard open.</summary>
        public event CancelEventHandler CloseFromCancel;

        /// <summary>Raised by the Help button.</summary>
        public event HelpEventHandler WizardHelp;

        public Wizard()
        {
            _pages = new PageCollection(this);
            _buttonPanel = new Panel();
            _buttonPanel.SuspendLayout();
            SuspendLayout();
            _buttonPanel.Dock = DockStyle.Bottom;
            _buttonPanel.Size = new Size(400, 48);
            _helpButton = AddButton("&Help", 8, AnchorStyles.Left, delegate { OnWizardHelp(new HelpEventArgs(MousePosition)); });
            _backButton = AddButton("< &Back", 152, AnchorStyles.Right, delegate { Back(); });
            _nextButton = AddButton("&Next >", 229, AnchorStyles.Right, delegate { Next(); });
            _cancelButton = AddButton("Cancel", 317, AnchorStyles.Right, delegate { Cancel(); });
            Controls.Add(_buttonPanel);
            _buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Button AddButton(string text, int x, AnchorStyles side, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Bounds = new Rectangle(x, 12, 75, 23);
            button.Anchor = AnchorStyles.Top | side;
            button.Click += click;
            _buttonPanel.Controls.Add(button);
            return button;
        }

        /// <summary>The pages, in the order Next walks them.</summary>
        public PageCollection Pages
        {
            get { return _pages; }
        }

        /// <summary>The page in view.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardPage Page
        {
            get { return _page; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NextEnabled
        {
            get { return _nextButton.Enabled; }
            set { _nextButton.Enabled = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool BackEnabled
        {
            get { return _backButton.Enabled; }
            set { _backButton.Enabled = value; }
        }

        /// <summary>
        /// Leaves the page in view for the next one, or finishes on a finish page.
        /// </summary>
        public void Next()
        {
            if (_page == null)
                return;
            int index = _pages.IndexOf(_page);
            WizardPage next = index + 1 < _pages.Count ? _pages[index + 1] : null;
            PageEventArgs e = new PageEventArgs(next);
            _page.OnCloseFromNext(e);
            if (e.Cancel)
                return;
            if (_page.IsFinishPage || e.Page == null)
            {
                CloseForm(DialogResult.OK);
                return;
            }
            if (e.Page != _page)
            {
                ActivatePage(e.Page);
                e.Page.OnShowFromNext();
            }
        }

        /// <summary>
        /// Goes back to the previous page (or the page the CloseFromBack handler picks).
        /// </summary>
        public void Back()
        {
            if (_page == null)
                return;
            int index = _pages.IndexOf(_page);
            PageEventArgs e = new PageEventArgs(index > 0 ? _pages[index - 1] : null);
            _page.OnCloseFromBack(e);
            if (e.Cancel || e.Page == null || e.Page == _page)
                return;
            ActivatePage(e.Page);
            e.Page.OnShowFromBack();
        }

        /// <summary>
        /// Jumps forward to the given page without the current page's CloseFromNext.
        /// </summary>
        public void NextTo(WizardPage page)
        {
            if (!_pages.Contains(page))
                throw new ArgumentException("The page is not one of this wizard's pages.", "page");
            ActivatePage(page);
            page.OnShowFromNext();
        }

        /// <summary>
        /// Raises CloseFromCancel and, unless a handler cancels, closes the form with Cancel.
        /// </summary>
        public void Cancel()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (CloseFromCancel != null)
                CloseFromCancel(this, e);
            if (!e.Cancel)
                CloseForm(DialogResult.Cancel);
        }

        protected virtual void OnWizardHelp(HelpEventArgs e)
        {
            if (WizardHelp != null)
                WizardHelp(this, e);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // The button strip is docked first, so pages filling the wizard stop above it.
            if (e.Control != _buttonPanel)
                _buttonPanel.SendToBack();
        }

        /// <summary>
        /// Shows the page and hides the others; Back is enabled past the first page, Next is
        /// enabled and reads "Finish" on a finish page.
        /// </summary>
        private void ActivatePage(WizardPage page)
        {
            _page = page;
            foreach (WizardPage other in _pages)
            {
                if (other != page)
                    other.Visible = false;
            }
            if (page.Parent != this)
                Controls.Add(page);
            page.Visible = true;
            page.BringToFront();
            _backButton.Enabled = _pages.IndexOf(page) > 0;
            _nextButton.Enabled = true;
            _nextButton.Text = page.IsFinishPage ? "&Finish" : "&Next >";
        }

        private void CloseForm(DialogResult result)
        {
            Form form = FindForm();
            if (form == null || form.IsDisposed)
                return;
            form.DialogResult = result;
            form.Close();
        }

        /// <summary>
        /// The wizard's pages; the first one added is shown until the wizard pages on.
        /// </summary>
        public class PageCollection : Collection<WizardPage>
        {
            private readonly Wizard _owner;

            internal PageCollection(Wizard owner)
            {
                _owner = owner;
            }

            public void AddRange(WizardPage[] pages)
            {
                foreach (WizardPage page in pages)
                    Add(page);
            }

            protected override void InsertItem(int index, WizardPage item)
            {
                base.InsertItem(index, item);
                if (_owner._page == null)
                    _owner.ActivatePage(item);
                else
                    item.Visible = false;
            }
        }
    }
}
