/*
 * Shows an About window with the product version. When loaded, it fills an observable list: first
 * the application's own name and version, then the name and version of each DLL in the startup
 * folder that loads as an assembly. The window is given its owner at construction. It can be
 * dragged with the left mouse button and closed with its button.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.IO;

namespace BandManager_WPF
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public class DllInfo
        {
            public string Name { get; set; }
            public string Version { get; set; }
        }

        private const string _appName = "Band Manager";

        public ObservableCollection<DllInfo> DllCollection { get { return _dllCollection; } }
        private ObservableCollection<DllInfo> _dllCollection = new ObservableCollection<DllInfo>();

        public AboutDialog(Window owner)
        {
            InitializeComponent();
            Owner = owner;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string version = System.Windows.Forms.Application.ProductVersion;
            versionLabel.Content = string.Format("Version {0}", version);
            // The application itself is always the first entry, added before any DLL is examined.
            _dllCollection.Add(new DllInfo { Name = _appName, Version = version });

            DirectoryInfo dir = new DirectoryInfo(System.Windows.Forms.Application.StartupPath);

            FileInfo[] fileList = dir.GetFiles("*.dll");

            foreach (FileInfo fileInfo in fileList)
            {
                // Strips the extension to get the assembly name for Assembly.Load. For example,
                // "Foo.dll" gives "Foo".
                string filename = fileInfo.Name.Replace(fileInfo.Extension, "");
                // Any DLL that fails to load or to parse is skipped, so it is simply left out of
                // the list.
                try
                {
                    Assembly asm = Assembly.Load(filename);
                    string fullName = asm.FullName.ToString();
                    string[] info = fullName.Split(',');

                    string[] versionInfo = info[1].Split('=');
                    object[] attributes = asm.GetCustomAttributes(typeof(System.Reflection.AssemblyInformationalVersionAttribute), false);
                    // When exactly one informational version attribute is present, its text
                    // replaces the numeric assembly version.
                    if (attributes.Length == 1)
                        versionInfo[1] = ((System.Reflection.AssemblyInformationalVersionAttribute)attributes[0]).InformationalVersion;

                    _dllCollection.Add(new DllInfo { Name = info[0], Version = versionInfo[1] });
                }
                catch (Exception) 
                {
                }
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
