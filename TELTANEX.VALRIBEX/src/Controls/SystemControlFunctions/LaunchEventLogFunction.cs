/*
 * Opens the event log through the host's application commands. The ApplicationCommandFunction base
 * gets the function type and an error title, and Run is the only step this class adds.
 */
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Opens the event log, through the host.
    /// </summary>
    public class LaunchEventLogFunction : ApplicationCommandFunction
    {
        public LaunchEventLogFunction()
            : base(SystemFunctionType.LaunchEventLog, "Launch Panel Error")
        {
        }

        /// <summary>
        /// Rebuilds the function and keeps IsOnFunction.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new LaunchEventLogFunction();
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        protected override void Run(IApplicationCommands commands)
        {
            commands.ShowEventLog();
        }
    }
}
