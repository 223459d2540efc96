// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// Drives an open progress dialog. Every member may be called from any thread; it runs on the
    /// dialog's own.
    /// </summary>
    public class ProgressDialogController
    {
        private readonly Window dialog;
        private readonly ProgressBar bar;
        private volatile bool isOpen = true;

        internal ProgressDialogController(Window dialog, ProgressBar bar)
        {
            this.dialog = dialog;
            this.bar = bar;
            dialog.Closed += (s, e) => isOpen = false;
        }

        public bool IsOpen => isOpen;

        public double Minimum
        {
            get { return dialog.Dispatcher.Invoke(() => bar.Minimum); }
            set { dialog.Dispatcher.Invoke(() => bar.Minimum = value); }
        }

        public double Maximum
        {
            get { return dialog.Dispatcher.Invoke(() => bar.Maximum); }
            set { dialog.Dispatcher.Invoke(() => bar.Maximum = value); }
        }

        public void SetIndeterminate()
        {
            dialog.Dispatcher.Invoke(() => bar.IsIndeterminate = true);
        }

        /// <summary>
        /// Out-of-range values go to the ProgressBar, which clamps them into Minimum and Maximum,
        /// whereas MahApps throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetProgress(double value)
        {
            dialog.Dispatcher.Invoke(() =>
            {
                bar.IsIndeterminate = false;
                bar.Value = value;
            });
        }

        public Task CloseAsync()
        {
            return dialog.Dispatcher.InvokeAsync(() =>
            {
                if (isOpen)
                    dialog.Close();
            }).Task;
        }
    }
}
