using System;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Saves the open venue file, through the host.
    /// </summary>
    public class SaveFileFunction : SystemFunction
    {
        public SaveFileFunction()
        {
            _type = SystemFunctionType.SaveFile;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new SaveFileFunction();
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
                commands.SaveFile();
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Save File Error");
            }
        }
    }
}
