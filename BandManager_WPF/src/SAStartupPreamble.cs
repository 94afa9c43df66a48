using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using System.Threading;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Utils;
using System.Security.Principal;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace BandManager_WPF
{
    // This class contains the code from BandManager.Program.cs that deals
    // with checking for other instances of SA, and other stuff, like setting up the unhandled exception 
    // catcher, etc.

    /// <summary>
    /// Utility function to wait for another window to become active
    /// </summary>
    /// <remarks>
    /// Used at application startup
    /// </remarks>
    public static class SAStartupPreamble
    {
        /// <summary>
        /// Show Window constants
        /// </summary>
        private const int SW_HIDE = 0;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;
        private const int SW_SHOWNOACTIVATE = 4;
        private const int SW_RESTORE = 9;
        private const int SW_SHOWDEFAULT = 10;

        /// <summary>
        /// Major version number for Vista and higher
        /// </summary>
        private const int VISTA_MAJOR_VER = 6;

        /// <summary>
        /// Name of the global mutex used to decide whether SA is already running
        /// </summary>
        private const string GLOBAL_MUTEX_NAME = "TELTANEX.VALRIBEX.SAIsRunning";

        /// <summary>
        /// Reference to the mutex used to decide whether another sa is running
        /// </summary>
        /// <remarks>
        /// The mutex must be forced to persist until SA terminates or another sa will be able to run.
        /// </remarks>
        private static Mutex _saIsRunning;

        // This is used to show another application
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        [ResourceExposure(ResourceScope.None)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        // This is used to show another application
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        [ResourceExposure(ResourceScope.None)]
        private static extern bool ShowWindowAsync(IntPtr hWnd, Int32 nCmdShow);

        // This is used to also show another application
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        [ResourceExposure(ResourceScope.None)]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Compared with APP_NAME to word the duplicate-instance warning.
        /// </summary>
        static private string TOUR_MANAGER_APP = "Tour Manager";
        static private string SYSTEM_ARCHITECT_APP = "System Architect";
        /// <summary>
        /// Returns a boolean indicating whether or not the user wants to proceed with startup 
        /// if another copy of SA is already running.  If no other instances are running it is
        /// ok to proceed.
        /// </summary>
        /// <returns>A boolean indicating whether to proceed or not (true == yes proceed)</returns>
        static public bool IsOKToRunMultipleInstances(out bool runDisconnected,
            out bool negotiateNodeAddress)
        {
            // Both flags start false. When FirstSARunning returns true, the method returns true
            // with neither flag set.
            runDisconnected = false;
            negotiateNodeAddress = false;

            if (!FirstSARunning())
            {
                List<Process> otherSAProcesses = FindOtherSAProcesses();

                // If the HiQnet listener is already running, this copy proceeds connected and
                // negotiates a node address without asking. Only without the listener is the user
                // prompted.
                if (!HQLClient.IsHiQnetListenerRunning)
                {
                    DialogResult dlgResult = MessageBox.Show(GetDuplicateAppWarningMessage(),
                        TeltaNexStrings.APP_NAME,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning);

                    if (dlgResult == DialogResult.Cancel)
                    {
                        return false;
                    }
                    else if (dlgResult == DialogResult.No)
                    {
                        // Activate the running instance of SA
                        try
                        {
                            // If no other process was found or it has no main window, nothing is
                            // activated, but startup still stops.
                            IntPtr hWnd = otherSAProcesses[0].MainWindowHandle;

                            if (hWnd != IntPtr.Zero)
                            {
                                // A minimized window is restored first, because bringing it to the
                                // foreground alone leaves it minimized.
                                if (IsIconic(hWnd))
                                {
                                    ShowWindowAsync(hWnd, SW_RESTORE);
                                }

                                // Bring the window to the front
                                SetForegroundWindow(hWnd);
                            }
                        }
                        catch { }

                        return false;
                    }
                    else
                    {
                        // Yes: continue this copy in offline-only mode.
                        runDisconnected = true;
                    }
                }
                else
                {
                    negotiateNodeAddress = true;
                    // Recorded in a static as well as through the out flag.
                    RefactorStatics.SecondSAAttachingToHiQnetListener = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns whether the first instaince of SA is running or not.
        /// If this is the first instaince, then no it's not already running.
        /// </summary>
        /// <returns></returns>
        static public bool FirstSARunning()
        {
            // The mutex comes back through the static field, so it stays referenced for the life
            // of the process, as the field's remarks require.
            return Router.FirstSARunning(GLOBAL_MUTEX_NAME, out _saIsRunning);

        }

        /// <summary>
        /// Returns the message string to display in the multiple instances warning
        /// </summary>
        /// <returns></returns>
        static private String GetDuplicateAppWarningMessage()
        {
            // Any app name other than Tour Manager treats Tour Manager as the other app. For
            // example, "Tour Manager" maps to "System Architect" and anything else maps to "Tour
            // Manager".
            string appType = TeltaNexStrings.APP_NAME;
            string otherAppType = appType.Equals(TOUR_MANAGER_APP) ?
                SYSTEM_ARCHITECT_APP :
                TOUR_MANAGER_APP;

            // Looks up the process list again, separately from the caller's list. A window title
            // containing this app's name means another copy of the same app. Otherwise the message
            // names the other app.
            List<Process> processes = FindOtherSAProcesses();
            // We want to know if some other instance of the app is running
            foreach (Process p in processes)
            {
                if (p != null)
                {
                    if (p.MainWindowTitle.Contains(appType))
                    {
                        return ("Another instance of " + appType + " is running. Do you want to continue?" + Environment.NewLine + Environment.NewLine + "Click Yes to start another instance of the application in OFFLINE only mode." + Environment.NewLine + "Click No to go to the currently running application.");
                    }
                }
            }

            return ("An instance of " + otherAppType + " is running. Do you want to continue?" + Environment.NewLine + Environment.NewLine + "Click Yes to start " + appType + " in OFFLINE only mode." + Environment.NewLine + "Click No to go to " + otherAppType);
        }

        /// <summary>
        /// Returns a list of the SA processes that are running (except the process that called this function)
        /// </summary>
        /// <returns></returns>
        static private List<Process> FindOtherSAProcesses()
        {
            // Any failure while enumerating is swallowed, and whatever was collected so far is
            // returned, possibly an empty list.
            List<Process> returnValue = new List<Process>();

            // Obtain a list of SA PID's running on the machine
            try
            {
                Process thisProcess = Process.GetCurrentProcess();
                Process[] processes = Process.GetProcesses();

                foreach (Process process in processes)
                {
                    // Both apps are matched by the same process-name prefix. Only the window title
                    // tells them apart.
                    if (process.ProcessName.StartsWith("SystemArchitect") &&
                        process.Id != thisProcess.Id)
                    {
                        returnValue.Add(process);
                    }
                }
            }
            catch (Exception) { }

            return returnValue;
        }

        /// <summary>
        /// Returns a boolean indicating whether it is ok to continue with the checks under
        /// consideration, based on whether the user has sufficient privileges.
        /// </summary>
        /// <returns>Returns a boolean indicating whether it is ok to continue with the checks under consideration</returns>
        /// <remarks>
        /// If insufficient privileges are found, the user is warned, and the program should exit immediately
        /// if this function returns false
        /// </remarks>
        static public bool EnsureSufficientPrivs()
        {
            // The write test runs only below major version 6. On later versions this always
            // returns true.
            if (Environment.OSVersion.Version.Major < VISTA_MAJOR_VER)
            {
                // Attempt to write in the startup folder on XP
                try
                {
                    // Failing to create this file in the startup folder is taken as lacking
                    // administrator rights.
                    string path = Path.Combine(Application.StartupPath, "testPrivsOnXP.txt");
                    try
                    {
                        using (StreamWriter sw = new StreamWriter(path, false))
                        {
                            sw.WriteLine("testPrivs");
                        }
                    }
                    catch (Exception ex)
                    {
                        TeltaNexLog.Log(0,
                                    logType.Error,
                                    logCategory.SystemEvent,
                                    logPriority.Informational,
                                    DateTime.Now,
                                    "Insufficient Privileges",
                                    "SA started with insufficient privileges. Crashes will ensue.");

                        DialogResult dlgResult = MessageBox.Show(
                            TeltaNexStrings.APP_NAME + " needs to be run with administrator privileges." + Environment.NewLine +
                            "Not running as administrator will cause problems. Continue anyway?" + Environment.NewLine + Environment.NewLine +
                            ex.Message,
                            TeltaNexStrings.APP_NAME + ": Insufficient Privileges",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);

                        // Any answer but Yes tells the caller to exit.
                        if (dlgResult != DialogResult.Yes)
                        {
                            return false;
                        }
                        else
                        {
                            TeltaNexLog.Log(0,
                               logType.Error,
                               logCategory.SystemEvent,
                               logPriority.Informational,
                               DateTime.Now,
                               "Insufficient Privileges",
                               "The user confirmed to run SA with insufficient privileges. Networking will not function.");
                        }
                    }

                    // Runs both after a successful write and after the user chose to continue. If
                    // deleting fails, the outer catch swallows it and startup continues.
                    File.Delete(path);
                }
                catch { }
            }

            return true;
        }

        /// <summary>
        /// SetUnhandledExceptionMode must be called before the first Windows Forms control is
        /// created on the thread, or it throws. So this must run early in startup.
        /// </summary>
        static public void SetupUnhandledExceptionCatcher()
        {
            // Add the event handler for handling UI thread exceptions to the event.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            // Set the unhandled exception mode to force all Windows Forms errors to go through
            // our handler.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            // Add the event handler for handling non-UI thread exceptions to the event. 
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        /// <summary>
        /// This class serves the non-UI thread exceptions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed object. A value that is not an Exception is logged by its
            // string form and only reported, without ending the process here.
            Exception ex = e.ExceptionObject as Exception;

            if (ex != null)
                HandleException(ex);
            else
            {
                AssemblyPreparseUtility.Logger.append(Convert.ToString(e.ExceptionObject), AssemblyPreparseUtility.Logger.ERROR);
                MessageBox.Show("An unhandled exception has occurred", "bad juju", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// This class serves the UI thread exceptions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // UI-thread exceptions end the process exactly as non-UI ones do.
            HandleException(e.Exception);
        }

        /// <summary>
        /// Shared exception handler (UI and non-UI threads)
        /// </summary>
        /// <param name="ex"></param>
        static private void HandleException(Exception ex)
        {
            // Each step has its own catch so that one failing cannot skip the next. The finally
            // always tries to kill the process, whatever happened while logging or exiting.
            try
            {
                TeltaNexLog.Catastrophic(ex);

                try
                {
                    Application.Exit();
                }
                catch { }
            }
            catch { }
            finally
            {
                try
                {
                    Process.GetCurrentProcess().Kill();
                }
                catch { }
                finally
                {
                    TeltaNexLog.Stop();
                }
            }
        }

        /// <summary>
        /// Must run before the preferences file is loaded. Example: &lt;anyType
        /// xsi:type="xsd:string"&gt;abc&lt;/anyType&gt; becomes &lt;string&gt;abc&lt;/string&gt;.
        /// </summary>
        static public void FixUpOldPreferencesFile()
        {
            // If the preferences file has "<anyType xsi:type=\"xsd:string\">" in it, the app will die unhandled
            try
            {
                // Find the preferences file
                string path = Path.Combine(Application.CommonAppDataPath, "Preferences.xml");
                if (File.Exists(path))
                {
                    string fileContents = File.ReadAllText(path);
                    // The file is rewritten only when the typed element is present. If it is
                    // missing or unreadable, it is left as it was.
                    if (fileContents.Contains("<anyType xsi:type=\"xsd:string\">"))
                    {
                        fileContents = Regex.Replace(fileContents, "<anyType xsi:type=\"xsd:string\">([^<]*)</anyType>", "<string>$1</string>");
                        File.WriteAllText(path, fileContents);
                    }
                }
            }
            catch (Exception) { } // intentionally left blank
        }
    }
}
