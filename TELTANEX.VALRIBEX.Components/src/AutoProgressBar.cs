using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// A progress bar that fills by itself at a steady pace while a job of unknown length runs.
    /// It never reaches the end before Finish: past 90% it slows down. Finish fills it quickly and
    /// then closes the window it is on (ParentForm).
    /// </summary>
    public class AutoProgressBar : ProgressBar
    {
        private const int TICK_MS = 100;
        private const int FINISH_PERCENT_PER_SECOND = 200;

        private Timer _timer = new Timer();
        private double _percentPerSecond = 5;
        private double _percent;
        private bool _finishing;
        private Form _parentForm;

        public AutoProgressBar()
        {
            Minimum = 0;
            Maximum = 100;
            _timer.Interval = TICK_MS;
            _timer.Tick += new EventHandler(OnTick);
        }

        /// <summary>
        /// How fast the bar fills, in percent of its length per second.
        /// </summary>
        public double PercentPerSecond
        {
            get { return _percentPerSecond; }
            set { _percentPerSecond = value; }
        }

        /// <summary>
        /// The window that is closed when the bar has been filled by Finish.
        /// </summary>
        public new Form ParentForm
        {
            get { return _parentForm; }
            set { _parentForm = value; }
        }

        public void Start()
        {
            _finishing = false;
            _percent = 0;
            Value = 0;
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public void Finish()
        {
            _finishing = true;
            _timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            double step = (_finishing ? FINISH_PERCENT_PER_SECOND : _percentPerSecond) * TICK_MS / 1000.0;
            if (!_finishing && _percent > 90)
            {
                step = step * (100 - _percent) / 10;
            }
            _percent = Math.Min(100, _percent + step);
            Value = (int)_percent;
            if (_finishing && _percent >= 100)
            {
                _timer.Stop();
                if (_parentForm != null)
                {
                    _parentForm.Close();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
