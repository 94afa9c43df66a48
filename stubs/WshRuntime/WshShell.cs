// Stand-in for the Windows Script Host shell object: only CreateShortcut, which the custom panel
// presenter uses to write a desktop shortcut that opens a panel.
namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string pathLink);
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }
}
