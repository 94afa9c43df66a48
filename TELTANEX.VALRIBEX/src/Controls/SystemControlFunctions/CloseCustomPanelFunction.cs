/*
 * Closes a panel picked by its FormId through the host form held in the base class, and describes
 * and serialises that choice. Execute returns silently when there is no host. When the id is null
 * or empty it logs to the event log and stops. Otherwise it asks the host to close the form, and
 * logs any exception instead of letting it escape. ToString and WriteXmlAttributes add the panel
 * to the base output, and the display name is looked up among custom panels first and room panels
 * second.
 */
using System;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Closes a custom (or room) panel, named by its id.
    /// </summary>
    public class CloseCustomPanelFunction : SystemFunction
    {
        public CloseCustomPanelFunction(FormId panelId)
        {
            _type = SystemFunctionType.CloseCustomPanel;
            _panelId = panelId;
        }

        /// <summary>
        /// Rebuilds the function from the panel id and carries IsOnFunction across; no other base
        /// state is set here.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new CloseCustomPanelFunction(_panelId);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasPanelId
        {
            get { return true; }
        }

        /// <summary>
        /// Asks the host to close the panel; nothing happens when it is not open.
        /// </summary>
        public override void Execute()
        {
            // Without a host there is nothing to close, so this returns without logging.
            if (_iAdvancedHostForm == null)
            {
                return;
            }

            // An unset id is reported to the event log and never reaches the host.
            if (_panelId == null || _panelId.IsEmpty)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.Application, logPriority.Medium, DateTime.Now,
                    "Close Panel Error", "No custom panel is set for the function.");
                return;
            }

            // A failing close is logged under the same title, so the caller of Execute never sees
            // the exception.
            try
            {
                _iAdvancedHostForm.CloseForm(_panelId, false, false);
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Close Panel Error");
            }
        }

        /// <summary>
        /// For example "Close Custom Panel -> Stage Left".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + SEPARATOR_STR + GetPanelName();
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            // A null id writes no PANEL_ID_TAG attribute at all.
            if (_panelId != null)
            {
                w.WriteAttributeString(PANEL_ID_TAG, _panelId.ToString());
            }
        }

        /// <summary>
        /// Room panels are searched only when the custom-panel lookup gives null or empty. A null
        /// id, or no match in either list, yields NOT_FOUND_STR, so ToString always has a name to
        /// show.
        /// </summary>
        private string GetPanelName()
        {
            string name = null;
            if (_panelId != null)
            {
                name = CustomPanels.PanelNameFromId(_panelId);
                if (string.IsNullOrEmpty(name))
                {
                    name = RoomPanels.PanelNameFromId(_panelId);
                }
            }
            return string.IsNullOrEmpty(name) ? NOT_FOUND_STR : name;
        }
    }
}
