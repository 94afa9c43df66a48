using System;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Recalls a preset of a custom (or room) panel. The panel is named by its id; files made
    /// before panel ids existed give its name instead (the instance id), which
    /// UpdatePanelSystemFunctions turns into the id. The control the function is on is kept so
    /// copies stay tied to it.
    /// </summary>
    public class RecallPanelPresetFunction : SystemFunction
    {
        private TeltaNexControl _parentControl;

        public RecallPanelPresetFunction(FormId panelId, ushort presetNumber, string instanceId, TeltaNexControl parentControl)
        {
            _type = SystemFunctionType.RecallPanelPreset;
            _panelId = panelId;
            _presetNumber = presetNumber;
            _panelName = instanceId;
            _parentControl = parentControl;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new RecallPanelPresetFunction(_panelId, _presetNumber, _panelName, _parentControl);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasPanelId
        {
            get { return true; }
        }

        public override bool HasPresetNumber
        {
            get { return true; }
        }

        public override void Execute()
        {
            FormId panelId = ResolvePanelId();
            if (panelId == null)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.Application, logPriority.Medium, DateTime.Now,
                    "Recall Panel Preset Error", "Unable to find the panel '" + GetPanelName() + "'.");
                return;
            }
            SystemFunctionMediator.RecallPanelPreset(panelId, _presetNumber);
        }

        /// <summary>
        /// For example "Recall Panel Preset -> Stage Left, Preset 2".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + SEPARATOR_STR + GetPanelName() + ", Preset " + _presetNumber;
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            if (_panelId != null)
            {
                w.WriteAttributeString(PANEL_ID_TAG, _panelId.ToString());
            }
            w.WriteAttributeString(PRESET_NUMBER_TAG, _presetNumber.ToString());
        }

        /// <summary>
        /// The stored panel id, or the id of the panel with the stored name, or null.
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
            string name = null;
            if (_panelId != null)
            {
                name = CustomPanels.PanelNameFromId(_panelId);
                if (string.IsNullOrEmpty(name))
                {
                    name = RoomPanels.PanelNameFromId(_panelId);
                }
            }
            if (string.IsNullOrEmpty(name))
            {
                name = string.IsNullOrEmpty(_panelName) ? NOT_FOUND_STR : _panelName;
            }
            return name;
        }
    }
}
