/*
 * Asks a yes/no question as either a save prompt or a backup prompt with an "always" checkbox,
 * starting in backup mode. The DisplayMode setter swaps which text and controls are visible. The
 * ShowDialog replacement stores each backup answer under the current user's registry key and
 * reuses it, without showing the window, while the checkbox is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Win32;

namespace BandManager_WPF
{
    /// <summary>
    /// Interaction logic for SavePromptDialog.xaml
    /// </summary>
    public partial class SavePromptDialog : Window
    {
        private DisplayModes _mode;

        public enum DisplayModes
        {
            SAVE_PROMPT = 0,
            BACKUP_PROMPT = 1
        }

        public SavePromptDialog(Window owner)
        {
            InitializeComponent();
            Owner = owner;
            // Runs after InitializeComponent because the setter touches the named controls.
            DisplayMode = DisplayModes.BACKUP_PROMPT;
        }

        public DisplayModes DisplayMode
        {
            get { return _mode; }
            set 
            {
                _mode = value;
                if (_mode == DisplayModes.BACKUP_PROMPT){
                    BackupText.Visibility = Visibility.Visible;
                    AlwaysCheckBox.Visibility = Visibility.Visible;
                    SaveText.Visibility = Visibility.Hidden;
                }else{
                    BackupText.Visibility = Visibility.Hidden;
                    AlwaysCheckBox.Visibility = Visibility.Hidden;
                    SaveText.Visibility = Visibility.Visible;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only the Yes button yields true, and any other button wired here gives false.
            DialogResult = (sender == YesButton);
            Close();
        }

        public bool IsAlwaysChecked
        {
            get { return AlwaysCheckBox.IsChecked.Value; }
            set { AlwaysCheckBox.IsChecked = value; }
        }

        /// <summary>
        /// Replacement showdialog to take into account the default backup setting in the registry
        /// </summary>
        public new Nullable<bool> ShowDialog()
        {
            // CreateSubKey opens the key or creates it, so rk is usable on first run.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\TalvitraPro\\BandManager");
            // If no answer has been stored yet, this counts as yes.
            if (IsAlwaysChecked && DisplayMode == DisplayModes.BACKUP_PROMPT)
            {
                object val = rk.GetValue("DefaultBackup");
                if (val == null)
                    return true;
                else
                    return Convert.ToBoolean(val);
            }

            base.ShowDialog();
            if (DisplayMode == DisplayModes.BACKUP_PROMPT)
                rk.SetValue("DefaultBackup", DialogResult.ToString());

            return DialogResult;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by pressing the left button anywhere on it.
            DragMove();
        }
    }
}
