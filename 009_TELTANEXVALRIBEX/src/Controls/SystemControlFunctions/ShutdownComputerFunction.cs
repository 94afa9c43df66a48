using System;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Shuts the computer down, or restarts it. The function never does this itself: it asks the
    /// host program, which closes the program properly first.
    /// </summary>
    public class ShutdownComputerFunction : SystemFunction
    {
        private bool _restart;

        /// <param name="restart">Restart the computer instead of switching it off</param>
        public ShutdownComputerFunction(bool restart)
        {
            _type = SystemFunctionType.ShutdownComputer;
            _restart = restart;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new ShutdownComputerFunction(_restart);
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
                commands.ShutdownComputer(_restart);
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Shutdown Error");
            }
        }
    }
}
