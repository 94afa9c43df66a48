/*
 * Opens the scheduler through the host's application commands. The ApplicationCommandFunction base
 * gets the function type and an error title, and Run supplies the single command this class adds.
 */
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Opens the scheduler, through the host.
    /// </summary>
    public class LaunchSchedulerFunction : ApplicationCommandFunction
    {
        public LaunchSchedulerFunction()
            : base(SystemFunctionType.LaunchScheduler, "Launch Panel Error")
        {
        }

        /// <summary>
        /// Rebuilds the function and keeps IsOnFunction.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new LaunchSchedulerFunction();
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        protected override void Run(IApplicationCommands commands)
        {
            commands.ShowScheduler();
        }
    }
}
