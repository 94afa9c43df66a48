/*
 * Provides a draggable dialog window used in place of the standard message box, built from a
 * heading, a text block, an optional icon and up to two buttons. The static Show methods construct
 * it, run it modally with ShowDialog, and return the result that was recorded by the button
 * handler that closed it. Setting Buttons fixes both the button labels and which result each click
 * records, because the click handlers read the same field that the setter fills.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace BandManager_WPF
{
    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        MessageBoxButton _buttons;
        MessageBoxImage _image;
        MessageBoxResult _result;

        /// <summary>
        /// Private, so the window is created only through Show; the Buttons and Image setters run
        /// after InitializeComponent because they write to the named controls it creates.
        /// </summary>
        private CustomMessageBox(string text, string heading, MessageBoxButton buttons, MessageBoxImage image)
        {
            InitializeComponent();

            Text = text;
            Heading = heading;
            Buttons = buttons;
            Image = image;
        }

        public static MessageBoxResult Show(string text, string heading)
        {
            // ShowDialog blocks until the window closes; if the window closes without a button
            // click, Result keeps the enum default, MessageBoxResult.None.
            CustomMessageBox box = new CustomMessageBox(text, heading, MessageBoxButton.OK, MessageBoxImage.None);
            box.ShowDialog();
            return box.Result;
        }

        public static MessageBoxResult Show(Window owner, string text, string heading, MessageBoxButton buttons, MessageBoxImage image)
        {
            CustomMessageBox box = new CustomMessageBox(text, heading, buttons, image);
            // Owner is set only when the owner window is loaded, because WPF throws when Owner is
            // set to a window that has not yet been shown.
            if (owner.IsLoaded)
                box.Owner = owner;
            box.ShowDialog();
            return box.Result;
        }

        public MessageBoxResult Result
        {
            get { return _result; }
        }

        public string Text
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        public string Heading
        {
            get { return _heading.Text; }
            set { _heading.Text = value; }
        }

        public MessageBoxImage Image
        {
            get { return _image; }
            set 
            { 
                _image = value;
                // Information, Error/Stop and Warning share their enum values with Asterisk, Hand
                // and Exclamation, so those names pick the same icons; the pack URIs load the
                // images from the application's resources.
                switch (_image)
                {
                    case MessageBoxImage.Asterisk:
                        BitmapImage image2 = new BitmapImage(new Uri("pack://application:,,,/Band Manager_files/dialogInformation.png"));  
                        _icon.Source = image2;
                        break;
                    case MessageBoxImage.Question:
                        BitmapImage image = new BitmapImage(new Uri("pack://application:,,,/Band Manager_files/dialogQuestion.png"));  
                        _icon.Source = image;
                        break;
                    case MessageBoxImage.Hand:
                        BitmapImage image3 = new BitmapImage(new Uri("pack://application:,,,/Band Manager_files/dialogStop.png"));  
                        _icon.Source = image3;
                        break;
                    case MessageBoxImage.Exclamation:
                        BitmapImage image4 = new BitmapImage(new Uri("pack://application:,,,/Band Manager_files/dialogWarning.png"));
                        _icon.Source = image4;
                        break;
                    case MessageBoxImage.None:
                        _icon.Source = null;
                        break;
                }
            }
        }

        public MessageBoxButton Buttons
        {
            get { return _buttons; }
            set 
            { 
                _buttons = value;
                // Two buttons serve every layout: OK uses button1 alone and hides button2, while
                // each two-button layout pushes the pair apart with 105-unit side margins.
                // YesNoCancel shares the Yes/No layout, so it shows no Cancel button.
                switch (_buttons)
                {
                    case MessageBoxButton.OK:
                        button1.Content = "OK";
                        button1.Margin = new Thickness(0, 0, 0, 25);
                        // Hidden, unlike Collapsed, still reserves the space of button2 in the
                        // layout.
                        button2.Visibility = Visibility.Hidden;
                        break;
                    case MessageBoxButton.OKCancel:
                        button1.Content = "OK";
                        button1.Margin = new Thickness(0, 0, 105, 25);
                        button2.Visibility = Visibility.Visible;
                        button2.Content = "Cancel";
                        button2.Margin = new Thickness(105, 0, 0, 25);
                        break;
                    case MessageBoxButton.YesNoCancel:
                    case MessageBoxButton.YesNo:
                        button1.Content = "Yes";
                        button1.Margin = new Thickness(0, 0, 105, 25);
                        button2.Visibility = Visibility.Visible;
                        button2.Content = "No";
                        button2.Margin = new Thickness(105, 0, 0, 25);
                        break;
                }
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // The result depends on the button layout rather than the label: button1 records OK
            // for the OK and OKCancel layouts, and Yes for the two Yes/No layouts.
            if (_buttons == MessageBoxButton.OK || _buttons == MessageBoxButton.OKCancel) _result = MessageBoxResult.OK;
            else if (_buttons == MessageBoxButton.YesNo || _buttons == MessageBoxButton.YesNoCancel) _result = MessageBoxResult.Yes;
            this.Close();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // For the OK layout neither branch matches, and the result keeps its previous value.
            if (_buttons == MessageBoxButton.OKCancel) _result = MessageBoxResult.Cancel;
            else if (_buttons == MessageBoxButton.YesNo || _buttons == MessageBoxButton.YesNoCancel) _result = MessageBoxResult.No;
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the user move the borderless window by pressing anywhere on it; it has
            // to be called while the left button is down, which this handler provides.
            this.DragMove();
        }
    }
}
