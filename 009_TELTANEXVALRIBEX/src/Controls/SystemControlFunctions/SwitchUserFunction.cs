using System;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Lets another user log in in place of the current one, through the host.
    /// </summary>
    public class SwitchUserFunction : SystemFunction
    {
        public SwitchUserFunction()
        {
            _type = SystemFunctionType.SwitchUser;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new SwitchUserFunction();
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
                commands.SwitchUser();
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Switch User Error");
            }
        }
    }
}
