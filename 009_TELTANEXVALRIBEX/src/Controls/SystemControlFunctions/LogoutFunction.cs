using System;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Logs the current user out, through the host.
    /// </summary>
    public class LogoutFunction : SystemFunction
    {
        public LogoutFunction()
        {
            _type = SystemFunctionType.Logout;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new LogoutFunction();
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
                commands.Logout();
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Logout Error");
            }
        }
    }
}
