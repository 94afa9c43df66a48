using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// One place in the navigation history: the panel that was shown (by form id, or the device
    /// main panel of the node address) or, failing that, the venue place named by the tag.
    /// </summary>
    public class BrowserHistoryItem
    {
        private ushort _address;
        private string _tag;
        private string _destPanel;
        private string _destFormId;

        /// <param name="address">Node address of the device the panel belongs to, 0 for none</param>
        /// <param name="tag">Venue path of the place</param>
        /// <param name="destPanel">Name of the panel shown</param>
        /// <param name="destFormId">Id of the panel shown, as FormId.ToString writes it</param>
        public BrowserHistoryItem(ushort address, string tag, string destPanel, string destFormId)
        {
            _address = address;
            _tag = tag;
            _destPanel = destPanel;
            _destFormId = destFormId;
        }

        /// <summary>
        /// Goes back to this place: the panel with the stored form id, else the main panel of the
        /// stored device, else the venue place of the tag. Returns whether the navigator could
        /// show it.
        /// </summary>
        public bool Navigate(IBrowserNavigator navigator)
        {
            if (navigator == null)
            {
                return false;
            }

            FormId formId = FormId.FromString(_destFormId);
            if (formId != null && !formId.IsEmpty)
            {
                return navigator.NavigateToPanel(formId);
            }
            if (_address != 0)
            {
                // Part 0 and index 0 of the device address name the device's main panel.
                return navigator.NavigateToPanel(new FormId(_address, 0, 0));
            }
            return navigator.NavigateToVenue(_tag);
        }

        /// <summary>
        /// The panel name, or the tag when no panel is named; the text history menus show.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(_destPanel) ? _tag : _destPanel;
        }
    }
}
