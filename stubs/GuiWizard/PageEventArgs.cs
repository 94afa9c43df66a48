// Stand-in for the Gui.Wizard library: the arguments of a page's close events.
using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Gui.Wizard
{
    /// <summary>
    /// Handler of a page's CloseFromNext and CloseFromBack events.
    /// </summary>
    public delegate void PageEventHandler(object sender, PageEventArgs e);

    /// <summary>
    /// Raised as a page is left: Page is the page the wizard goes to, which a handler may
    /// change to jump elsewhere; Cancel keeps the wizard on the page it is leaving.
    /// </summary>
    public class PageEventArgs : CancelEventArgs
    {
        private WizardPage _page;

        public PageEventArgs(WizardPage page)
        {
            _page = page;
        }

        public WizardPage Page
        {
            get { return _page; }
            set { _page = value; }
        }
    }
}
