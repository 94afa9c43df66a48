using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// A window handle as an owner for dialogs; by default the program's main window.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        private readonly IntPtr _handle;

        public WindowWrapper()
            : this(Process.GetCurrentProcess().MainWindowHandle)
        {
        }

        public WindowWrapper(IntPtr handle)
        {
            _handle = handle;
        }

        public IntPtr Handle
        {
            get { return _handle; }
        }
    }
}
