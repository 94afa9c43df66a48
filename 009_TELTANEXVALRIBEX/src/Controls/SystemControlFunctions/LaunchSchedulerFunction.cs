using System;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Opens the scheduler, through the host.
    /// </summary>
    public class LaunchSchedulerFunction : SystemFunction
    {
        public LaunchSchedulerFunction()
        {
            _type = SystemFunctionType.LaunchScheduler;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new LaunchSchedulerFunction();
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
                commands.ShowScheduler();
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Launch Panel Error");
            }
        }
    }
}
