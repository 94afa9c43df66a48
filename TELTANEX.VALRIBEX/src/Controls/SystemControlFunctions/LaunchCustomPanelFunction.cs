using System;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using ApplicationVars = TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Opens a custom (or room) panel. The panel is named by its id; the name is kept for files
    /// made before panel ids existed, and UpdatePanelSystemFunctions turns it into the id.
    /// </summary>
    public class LaunchCustomPanelFunction : SystemFunction
    {
        public LaunchCustomPanelFunction(FormId panelId, string panelName)
        {
            _type = SystemFunctionType.LaunchCustomPanel;
            _panelId = panelId;
            _panelName = panelName;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new LaunchCustomPanelFunction(_panelId, _panelName);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasPanelId
        {
            get { return true; }
        }

        public override void Execute()
        {
            if (_iAdvancedHostForm == null)
            {
                return;
            }

            FormId panelId = ResolvePanelId();
            if (panelId == null)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.Application, logPriority.Medium, DateTime.Now,
                    "Launch Panel Error", "Unable to find the custom panel '" + GetPanelName() + "'.");
                return;
            }

            try
            {
                ApplicationVars.IDisplayPanel.DisplayPanel(panelId);
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Launch Panel Error");
            }
        }

        public override string ToString()
        {
            return base.ToString() + SEPARATOR_STR + GetPanelName();
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            if (_panelId != null)
            {
                w.WriteAttributeString(PANEL_ID_TAG, _panelId.ToString());
            }
        }

        /// <summary>
        /// The stored panel id, or (for functions from old files that only have the name) the id
        /// of the panel with the stored name, or null.
        /// </summary>
        private FormId ResolvePanelId()
        {
            if (_panelId != null && !_panelId.IsEmpty)
            {
                return _panelId;
            }
            return PanelPreset.PanelIdFromName(_panelName);
        }

        private string GetPanelName()
        {
            string name = (_panelId != null) ? GetNameFromId(_panelId) : null;
            if (string.IsNullOrEmpty(name))
            {
                name = string.IsNullOrEmpty(_panelName) ? NOT_FOUND_STR : _panelName;
            }
            return name;
        }

        private static string GetNameFromId(FormId panelId)
        {
            string name = CustomPanels.PanelNameFromId(panelId);
            if (string.IsNullOrEmpty(name))
            {
                name = RoomPanels.PanelNameFromId(panelId);
            }
            return name;
        }
    }
}
