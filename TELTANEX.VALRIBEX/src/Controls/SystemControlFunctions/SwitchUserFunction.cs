using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Lets another user log in in place of the current one, through the host.
    /// </summary>
    public class SwitchUserFunction : ApplicationCommandFunction
    {
        public SwitchUserFunction()
            : base(SystemFunctionType.SwitchUser, "Switch User Error")
        {
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new SwitchUserFunction();
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        protected override void Run(IApplicationCommands commands)
        {
            commands.SwitchUser();
        }
    }
}
