/*
 * Declares what a holder of a list of system functions must expose, plus a delegate that reports
 * connection changes.
 */
using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    public interface ISystemFunctionSupport
    {
        List<SystemFunction> SystemFunctions { get; set; }
        void UpdatePanelSystemFunctions();
    }

    public delegate void ConnectionChangedDelegate(bool connected);
}
