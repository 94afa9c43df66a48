using System;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Opens the network health panel, through the host.
    /// </summary>
    public class LaunchHealthPanelFunction : SystemFunction
    {
        public LaunchHealthPanelFunction()
        {
            _type = SystemFunctionType.LaunchHealthPanel;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new LaunchHealthPanelFunction();
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        /// <summary>
        /// Does nothing while no host program has registered its commands.
        /// </summary>
        public override void Execute()
        {
            IApplicationCommands commands = TeltaNexApplication.ApplicationCommands;
            if (commands == null)
            {
                return;
            }

            try
            {
                commands.ShowHealthPanel();
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Launch Panel Error");
            }
        }
    }
}
