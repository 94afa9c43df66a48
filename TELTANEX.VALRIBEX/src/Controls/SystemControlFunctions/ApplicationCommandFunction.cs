using System;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// A function the host program carries out through the commands it registered with
    /// TeltaNexApplication; an error is logged under the function's error title.
    /// </summary>
    public abstract class ApplicationCommandFunction : SystemFunction
    {
        private readonly string _errorTitle;

        protected ApplicationCommandFunction(SystemFunctionType type, string errorTitle)
        {
            _type = type;
            _errorTitle = errorTitle;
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
                Run(commands);
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, _errorTitle);
            }
        }

        /// <summary>
        /// Asks the host to carry the function out.
        /// </summary>
        protected abstract void Run(IApplicationCommands commands);
    }
}
