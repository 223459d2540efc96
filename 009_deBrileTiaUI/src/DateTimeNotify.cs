/*
 * Exposes the current time as a bindable property. It raises PropertyChanged for Time on each
 * DispatcherTimer tick, every 500 ms by default, so bindings re-read DateTime.Now.
 */
using System;
using System.Windows.Threading;

namespace de.BrileTia.UI
{
    public class DateTimeNotify : de.BrileTia.Core.UI.NotifyBase
    {
        public DateTimeNotify() : base()
        {
            this.timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(500) };
            this.timer.Tick += this.Timer_Tick;
            // The timer stays stopped in design mode, so design-time views do not keep refreshing.
            if (!this.timer.IsInDesignMode())
            {
                this.timer.Start();
            }
        }

        /// <summary>
        /// Tick interval in milliseconds; e.g. 1000 refreshes bound time once per second.
        /// </summary>
        public double Interval
        {
            get => this.timer?.Interval.TotalMilliseconds ?? 0;
            set
            {
                if (this.timer != null)
                {
                    this.timer.Interval = TimeSpan.FromMilliseconds(value);
                }
            }
        }

        public DateTime Time => DateTime.Now;

        private DispatcherTimer timer;

        private void Timer_Tick(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.Time));
        }
    }
}
