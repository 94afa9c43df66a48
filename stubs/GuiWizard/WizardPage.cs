// Stand-in for the Gui.Wizard library: one page of a wizard, a panel with show and close events.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Gui.Wizard
{
    /// <summary>
    /// One page of a <see cref="Wizard"/>. The wizard raises ShowFromNext/ShowFromBack when the
    /// page comes into view and CloseFromNext/CloseFromBack when it is left.
    /// </summary>
    public class WizardPage : Panel
    {
        private bool _isFinishPage;

        public event EventHandler ShowFromNext;
        public event EventHandler ShowFromBack;
        public event PageEventHandler CloseFromNext;
        public event PageEventHandler CloseFromBack;

        /// <summary>
        /// On the finish page the Next button reads "Finish" and closes the wizard's form.
        /// </summary>
        [DefaultValue(false)]
        public bool IsFinishPage
        {
            get { return _isFinishPage; }
            set { _isFinishPage = value; }
        }

        internal void OnShowFromNext()
        {
            if (ShowFromNext != null)
                ShowFromNext(this, EventArgs.Empty);
        }

        internal void OnShowFromBack()
        {
            if (ShowFromBack != null)
                ShowFromBack(this, EventArgs.Empty);
        }

        internal void OnCloseFromNext(PageEventArgs e)
        {
            if (CloseFromNext != null)
                CloseFromNext(this, e);
        }

        internal void OnCloseFromBack(PageEventArgs e)
        {
            if (CloseFromBack != null)
                CloseFromBack(this, e);
        }
    }
}
