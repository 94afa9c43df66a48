/*
 * Logs the user out through the host's application commands. The ApplicationCommandFunction base
 * gets the function type and the "Logout Error" title, and Run supplies the single command.
 */
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Logs the current user out, through the host.
    /// </summary>
    public class LogoutFunction : ApplicationCommandFunction
    {
        public LogoutFunction()
            : base(SystemFunctionType.Logout, "Logout Error")
        {
        }

        /// <summary>
        /// Rebuilds the function and keeps IsOnFunction.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new LogoutFunction();
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        protected override void Run(IApplicationCommands commands)
        {
            commands.Logout();
        }
    }
}
