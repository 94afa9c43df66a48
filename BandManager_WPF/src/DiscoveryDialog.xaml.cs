/*
 * Shows a discovery progress window with a device count and a two-minute countdown, and closes the
 * window when the countdown runs out. The constructor starts a background thread that works out
 * the remaining time and passes each update to the window through the dispatcher, because the text
 * boxes belong to the window's thread. Closing the window, through the Finish button or through
 * the countdown, aborts that thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;

namespace BandManager_WPF
{
    /// <summary>
    /// Interaction logic for DiscoveryDialog.xaml
    /// </summary>
    public partial class DiscoveryDialog : Window
    {
        /// <summary>
        /// Value shown in the device count box until a count is set.
        /// </summary>
        private const int NumDevicesToWaitFor = 8;
        Thread timerThread;
        public delegate void voidNoParamDelegate();
        public int DeviceCount
        {
            get 
            {
                return Convert.ToInt32(DeviceCountBox.Text); 
            }
            set
            {
                // Invoke runs the update on the window's thread and waits for it to finish, so
                // DeviceCount can be set from any thread.
                Dispatcher.Invoke
                ( 
                System.Windows.Threading.DispatcherPriority.Normal,
                 (voidNoParamDelegate)delegate()
                 {
                     DeviceCountBox.Text = value.ToString();
                 });
            }
        }
        public DiscoveryDialog(Window owner)
        {
            InitializeComponent();

            if (owner.IsLoaded)
                Owner = owner;

            DeviceCountBox.Text = NumDevicesToWaitFor.ToString();

            // create and start a Thread that will update the timer
            timerThread = new Thread(Countdown);
            timerThread.Start();
        }

        private void Countdown()
        {
            DateTime startTime = DateTime.Now;
            TimeSpan span = new TimeSpan(0, 2, 0);
            while (DateTime.Now - startTime < span)
            {
                Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    (voidNoParamDelegate)delegate()
                    {
                        TimeSpan diff = span - (DateTime.Now - startTime);
                        // diff.Seconds already lies between 0 and 59, and values under 10 get a
                        // leading zero, e.g. one minute and five seconds left shows as 1:05.
                        int numSec = diff.Seconds % 60;
                        TimeCountBox.Text = diff.Minutes + ":" + (numSec < 10 ? "0" + numSec : numSec.ToString());
                    });

                // The display updates four times a second, so it stays within about a quarter
                // second of the real remaining time.
                Thread.Sleep(250);
            }

            // close the box when the countdown has run out
            Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                (voidNoParamDelegate)delegate()
                {
                    Close();
                });
        }

        protected override void OnClosed(EventArgs e)
        {
            timerThread.Abort();
            base.OnClosed(e);
        }

        private void FinishBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
