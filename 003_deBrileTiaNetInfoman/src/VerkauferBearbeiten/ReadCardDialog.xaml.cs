/*
 * A dialog that runs its status job on a thread-pool task as soon as it is built. The result box
 * stays collapsed until the job succeeds. Results and errors reach the controls through
 * Dispatcher.Invoke, because the job runs off the UI thread. Closing sets a flag that the job
 * checks once at its start. The close button calls back to the owner instead of closing the dialog
 * itself.
 */
using de.BrileTia.Infoman.DBA;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace de.BrileTia.NetInfoman.VerkauferBearbeiten
{
    /// <summary>
    /// Interaktionslogik für ReadCardDialog.xaml
    /// </summary>
    public partial class ReadCardDialog : CustomDialog
    {
        private Action<ReadCardDialog> closeCallback;
        public ReadCardDialog(Action<ReadCardDialog> closeCallback)
        {
            this.closeCallback = closeCallback;
            InitializeComponent();

            resultBox.Visibility = Visibility.Collapsed;
            // The result box is collapsed before the job starts, so it appears only after the job
            // reports success.
            System.Threading.Tasks.Task.Run(() => LoadJob());
        }

        private bool cancelLoadJob = false;
        protected override void OnClose()
        {
            base.OnClose();
            // A job that has not yet reached its check returns without touching the controls.
            cancelLoadJob = true;
        }
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // The owner passed into the constructor decides how to close the dialog.
            closeCallback(this);
        }

        private void LoadJob()
        {
            try
            {
                if (cancelLoadJob)
                    return;

                Dispatcher.Invoke(() =>
                {
                    resultBox.Visibility = Visibility.Visible;
                    statusText.Text = App.FindString("fertig");
                });
            }
            catch (Exception ex)
            {
                // On failure, the status text shows the exception message, and the result box
                // stays collapsed.
                Dispatcher.Invoke(() => statusText.Text = App.FindString("fehlerBeimLaden", ex.Message));
            }
        }
    }
}
