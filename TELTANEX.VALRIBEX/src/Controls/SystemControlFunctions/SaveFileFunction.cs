/*
 * Saves the open venue file through the host's application commands. The
 * ApplicationCommandFunction base gets the function type and the "Save File Error" title, and Run
 * supplies the single command.
 */
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Saves the open venue file, through the host.
    /// </summary>
    public class SaveFileFunction : ApplicationCommandFunction
    {
        public SaveFileFunction()
            : base(SystemFunctionType.SaveFile, "Save File Error")
        {
        }

        /// <summary>
        /// Rebuilds the function and keeps IsOnFunction.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new SaveFileFunction();
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        protected override void Run(IApplicationCommands commands)
        {
            commands.SaveFile();
        }
    }
}
