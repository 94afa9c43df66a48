using System;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Closes the program. The host does the closing (and asks to save first, as it normally
    /// does).
    /// </summary>
    public class CloseAppFunction : SystemFunction
    {
        public CloseAppFunction()
        {
            _type = SystemFunctionType.CloseApp;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new CloseAppFunction();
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
                commands.CloseApplication();
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Close Application Error");
            }
        }
    }
}
