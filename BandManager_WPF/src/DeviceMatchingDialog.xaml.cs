/*
 * Asks the user to choose one of up to eight candidate names for a device. The constructor puts
 * the device name into the prompt and the candidates onto eight radio buttons, hiding the unused
 * ones. OK stays disabled until any radio button is clicked. The caller reads DeviceName after the
 * dialog closes. Cancelling unchecks every button, so DeviceName then returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


namespace BandManager_WPF
{
    /// <summary>
    /// Interaction logic for DeviceMatchingDialog.xaml
    /// </summary>
    public partial class DeviceMatchingDialog : Window
    {
        private RadioButton[] _rbs;

        /// <summary>
        /// Returns the content of the first checked radio button, or null when none is checked.
        /// </summary>
        public string DeviceName
        {
            get
            {
                foreach (RadioButton rb in _rbs)
                {
                    if (rb.IsChecked.GetValueOrDefault(false))
                        return rb.Content.ToString();
                }
                return null;
            }
        }

        public DeviceMatchingDialog(Window owner, string deviceName, List<string> possibleMatches)
        {
            InitializeComponent();
            Owner = owner;

            _text.Text = _text.Text.Replace("SSSS", deviceName);

            // Only eight buttons exist, so at most eight matches fit; a ninth would index past the
            // array and throw.
            _rbs = new RadioButton[8];
            _rbs[0] = _rb1;
            _rbs[1] = _rb2;
            _rbs[2] = _rb3;
            _rbs[3] = _rb4;
            _rbs[4] = _rb5;
            _rbs[5] = _rb6;
            _rbs[6] = _rb7;
            _rbs[7] = _rb8;

            int i = 0;
            for (; i < possibleMatches.Count; i++)
            {
                _rbs[i].Content = possibleMatches[i];
            }

            // i carries on from the first loop, so with three matches, buttons 3 to 7 are hidden.
            for (; i < _rbs.Length; i++)
            {
                _rbs[i].Visibility = Visibility.Hidden;
            }

            button1.IsEnabled = false;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton rb in _rbs)
            {
                rb.IsChecked = false;
            }
            DialogResult = false;
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void rbClicked(object sender, RoutedEventArgs e)
        {
            button1.IsEnabled = true;
        }
    }
}
