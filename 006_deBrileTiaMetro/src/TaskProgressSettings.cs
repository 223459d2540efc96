/*
 * Options read by TaskProgressController when it opens a progress dialog: the view model that
 * shows the dialog, plus its message, title, cancel option and MahApps settings.
 */
using MahApps.Metro.Controls.Dialogs;

namespace de.BrileTia.Metro
{
    public class TaskProgressSettings
    {
        /// <summary>
        /// Defaults to opening the dialog before the command's work starts.
        /// </summary>
        public bool ShowOnLoad { get; set; } = true;

        public TaskProgressSettings(MetroNotifyBase vm)
        {
            ViewModel = vm;
        }

        // Zusammenfassung:
        //     Gets or sets the DialogSettings.
        public MetroDialogSettings DialogSettings { get; set; }

        public bool IsCancelable { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }

        // Zusammenfassung:
        //     Gets the dialogs Viewmodel
        public MetroNotifyBase ViewModel { get; }
    }
}
