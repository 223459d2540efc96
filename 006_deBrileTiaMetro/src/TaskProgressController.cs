/*
 * Holds one command run's progress settings and UI dispatcher, and opens or closes the MahApps
 * progress dialog for that run. Show always closes a previous dialog first, and ProgressController
 * stays null until Show has run.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace de.BrileTia.Metro
{
    public class TaskProgressController
    {
        internal TaskProgressController(TaskProgressSettings set, Dispatcher dispatcher)
        {
            Settings = set;
            Dispatcher = dispatcher;
        }

        public Dispatcher Dispatcher { get; }

        /// <summary>
        /// could be be NULL
        /// </summary>
        public ProgressDialogController ProgressController { get; internal set; }

        public TaskProgressSettings Settings { get; }

        public async Task CloseIfOpen()
        {
            if (ProgressController != null && ProgressController.IsOpen)
            {
                await ProgressController.CloseAsync();
            }
        }


        public async Task<ProgressDialogController> Show()
        {
            await CloseIfOpen();

            // The view model's ShowProgressAsync is started on the dispatcher's thread; Invoke
            // returns its task, which is then awaited here.
            ProgressController = await Dispatcher.Invoke(async () => 
            await Settings.ViewModel.ShowProgressAsync(Settings.Message, Settings.Title, Settings.IsCancelable, Settings.DialogSettings));

            // Every dialog opened here starts in indeterminate mode.
            ProgressController.SetIndeterminate();

            return ProgressController;

        }

    }
}
