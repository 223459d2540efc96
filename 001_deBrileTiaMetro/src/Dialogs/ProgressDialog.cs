using de.BrileTia.UI.Dialogs;
using System.Windows;

namespace de.BrileTia.Metro.Dialogs
{
    /// <summary>
    /// Modal progress bar with a Cancel button. Any thread may set the values and call Close; Close
    /// waits until the window has opened, so a worker started before ShowDialog can't close it too
    /// early. Cancel only sets <see cref="IsCanceled"/>: the worker that reads it closes the dialog.
    /// </summary>
    public class ProgressDialog : DialogBase<ProgressDialogWindow>
    {
        private bool _IsCanceled;
        private bool _IsIndeterminate;
        private long _Max = 100;
        private long _Value;

        public ProgressDialog()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public bool IsCanceled
        {
            get => _IsCanceled;
            internal set { _IsCanceled = value; RaisePropertyChanged(); }
        }

        public bool IsIndeterminate
        {
            get => _IsIndeterminate;
            set { _IsIndeterminate = value; RaisePropertyChanged(); }
        }

        public long Max
        {
            get => _Max;
            set { _Max = value; RaisePropertyChanged(); }
        }

        public long Value
        {
            get => _Value;
            set { _Value = value; RaisePropertyChanged(); }
        }

        protected override bool AllowShow => true;

        protected override bool AllowShowDialog => true;

        protected override ProgressDialogWindow GetDialogInstance() => new ProgressDialogWindow(this);

        protected override void OnClose(ProgressDialogWindow window) => window.CanClose = true;
    }
}
