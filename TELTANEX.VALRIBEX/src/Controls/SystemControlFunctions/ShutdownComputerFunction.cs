using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Shuts the computer down, or restarts it. The function never does this itself: it asks the
    /// host program, which closes the program properly first.
    /// </summary>
    public class ShutdownComputerFunction : ApplicationCommandFunction
    {
        private bool _restart;

        /// <param name="restart">Restart the computer instead of switching it off</param>
        public ShutdownComputerFunction(bool restart)
            : base(SystemFunctionType.ShutdownComputer, "Shutdown Error")
        {
            _restart = restart;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new ShutdownComputerFunction(_restart);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        protected override void Run(IApplicationCommands commands)
        {
            commands.ShutdownComputer(_restart);
        }
    }
}
