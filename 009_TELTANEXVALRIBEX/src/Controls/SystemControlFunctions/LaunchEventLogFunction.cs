using System;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Opens the event log, through the host.
    /// </summary>
    public class LaunchEventLogFunction : SystemFunction
    {
        public LaunchEventLogFunction()
        {
            _type = SystemFunctionType.LaunchEventLog;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new LaunchEventLogFunction();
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
                commands.ShowEventLog();
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Launch Panel Error");
            }
        }
    }
}
