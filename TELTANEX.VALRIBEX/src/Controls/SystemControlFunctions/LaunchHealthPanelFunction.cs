/*
 * Opens the network health panel through the host's application commands. The
 * ApplicationCommandFunction base gets the function type and an error title, and Run supplies the
 * single command this class adds.
 */
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Opens the network health panel, through the host.
    /// </summary>
    public class LaunchHealthPanelFunction : ApplicationCommandFunction
    {
        public LaunchHealthPanelFunction()
            : base(SystemFunctionType.LaunchHealthPanel, "Launch Panel Error")
        {
        }

        /// <summary>
        /// Rebuilds the function and keeps IsOnFunction.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new LaunchHealthPanelFunction();
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        protected override void Run(IApplicationCommands commands)
        {
            commands.ShowHealthPanel();
        }
    }
}
