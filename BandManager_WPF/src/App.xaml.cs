/*
 * Shows a splash screen and then runs the application. At startup the app shuts down if the
 * startup checks fail. Otherwise the command-line arguments are recorded in a static table that
 * other code can read.
 */
using System;
using System.Windows;
using System.Collections;
using TELTANEX.VALRIBEX.Storage;
using System.Windows.Threading;

namespace BandManager_WPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application 
    { 
        /// <summary>
        /// Keys are "DemoMode", "Ordering" and "FileToLoad", and each is present only when its
        /// argument was given.
        /// </summary>
        public static Hashtable CommandLineArgs = new Hashtable();

        private void app_Startup(object sender, StartupEventArgs e)
        {
            if (!BandManager.RunStartupChecks())
            {
                Shutdown();
                return;
            }

            if (e.Args.Length == 0)
                return;

            foreach (string s in e.Args)
            {
                // Any argument other than the two flags counts as a file to load; with several,
                // the last one wins.
                if (s == "-demo")
                    CommandLineArgs["DemoMode"] = true;
                else if (s == "-order")
                    CommandLineArgs["Ordering"] = true;
                else
                    CommandLineArgs["FileToLoad"] = s;
            }
        }

        [STAThread]
        public static void Main()
        { 
            SplashScreen splashScreen = new SplashScreen("band%20manager_files/band%20manager%20splashscreen%20110508.png");
            // Passing true lets the splash screen close itself automatically once startup
            // completes.
            splashScreen.Show(true);
            App app = new App();
            app.InitializeComponent();
            app.Run();

        }
    }
}
