/*
 * Opens a master panel picked by name. SystemFunctionMediator first resolves the name to a FormId,
 * and the panel is then shown through the application's IDisplayPanel. A form proxy from the
 * mediator's panel enumerator is preferred, with the bare id used when no enumerator is set or it
 * yields no proxy. A missing host or an unresolvable name stops execution, the latter with an
 * event log entry, and display failures are logged rather than thrown. ToString and
 * WriteXmlAttributes add the panel name.
 */
using System;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using ApplicationVars = TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Opens a master (device group) panel, named by its panel name.
    /// </summary>
    public class LaunchMasterPanelFunction : SystemFunction
    {
        public LaunchMasterPanelFunction(string panelName)
        {
            _type = SystemFunctionType.LaunchMasterPanel;
            _panelName = panelName;
        }

        /// <summary>
        /// Rebuilds the function from the panel name and carries IsOnFunction across.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new LaunchMasterPanelFunction(_panelName);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasPanelName
        {
            get { return true; }
        }

        /// <summary>
        /// Shows the master panel through the host, built by the panel enumerator when it can make
        /// the form, else by id.
        /// </summary>
        public override void Execute()
        {
            // The host form only acts as a gate here; the panel itself is shown through
            // ApplicationVars.IDisplayPanel, not through _iAdvancedHostForm.
            if (_iAdvancedHostForm == null)
            {
                return;
            }

            // A null FormId means the name did not resolve, so this logs and returns before
            // anything is shown.
            FormId formId = SystemFunctionMediator.GetMasterPanelFormId(_panelName);
            if (formId == null)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.Application, logPriority.Medium, DateTime.Now,
                    "Launch Panel Error", "Unable to find the master panel '" + _panelName + "'.");
                return;
            }

            try
            {
                FormProxy proxy = null;
                // A missing enumerator and a null proxy both lead to the DisplayPanel(formId)
                // overload below.
                if (SystemFunctionMediator.PanelEnumerator != null)
                {
                    proxy = SystemFunctionMediator.PanelEnumerator.GetMasterPanelFormProxy(formId);
                }

                if (proxy != null)
                {
                    ApplicationVars.IDisplayPanel.DisplayPanel(proxy);
                }
                else
                {
                    ApplicationVars.IDisplayPanel.DisplayPanel(formId);
                }
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Launch Panel Error");
            }
        }

        public override string ToString()
        {
            // A null or empty name is shown as NOT_FOUND_STR.
            string name = string.IsNullOrEmpty(_panelName) ? NOT_FOUND_STR : _panelName;
            return base.ToString() + SEPARATOR_STR + name;
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            // A null name writes no attribute, while an empty name is still written, with an empty
            // value.
            if (_panelName != null)
            {
                w.WriteAttributeString(PANEL_NAME_TAG, _panelName);
            }
        }
    }
}
