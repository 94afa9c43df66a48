using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Closes the program. The host does the closing (and asks to save first, as it normally
    /// does).
    /// </summary>
    public class CloseAppFunction : ApplicationCommandFunction
    {
        public CloseAppFunction()
            : base(SystemFunctionType.CloseApp, "Close Application Error")
        {
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new CloseAppFunction();
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        protected override void Run(IApplicationCommands commands)
        {
            commands.CloseApplication();
        }
    }
}
