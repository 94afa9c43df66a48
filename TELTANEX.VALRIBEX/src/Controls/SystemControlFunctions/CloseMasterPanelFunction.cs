using System;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Closes a master (device group) panel, named by its panel name, together with the forms it
    /// opened.
    /// </summary>
    public class CloseMasterPanelFunction : SystemFunction
    {
        public CloseMasterPanelFunction(string panelName)
        {
            _type = SystemFunctionType.CloseMasterPanel;
            _panelName = panelName;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new CloseMasterPanelFunction(_panelName);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasPanelName
        {
            get { return true; }
        }

        /// <summary>
        /// Asks the host to close the panel and its child forms; nothing happens when it is not
        /// open. A name no master panel has is logged.
        /// </summary>
        public override void Execute()
        {
            if (_iAdvancedHostForm == null)
            {
                return;
            }

            FormId formId = SystemFunctionMediator.GetMasterPanelFormId(_panelName);
            if (formId == null)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.Application, logPriority.Medium, DateTime.Now,
                    "Close Panel Error", "Unable to find the master panel '" + _panelName + "'.");
                return;
            }

            try
            {
                _iAdvancedHostForm.CloseForm(formId, true, false);
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Close Panel Error");
            }
        }

        /// <summary>
        /// For example "Close Master Panel -> Amp Rack".
        /// </summary>
        public override string ToString()
        {
            string name = string.IsNullOrEmpty(_panelName) ? NOT_FOUND_STR : _panelName;
            return base.ToString() + SEPARATOR_STR + name;
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            if (_panelName != null)
            {
                w.WriteAttributeString(PANEL_NAME_TAG, _panelName);
            }
        }
    }
}
