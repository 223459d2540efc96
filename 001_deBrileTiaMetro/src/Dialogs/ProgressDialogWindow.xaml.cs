using System.ComponentModel;
using System.Windows;

namespace de.BrileTia.Metro.Dialogs
{
    /// <summary>
    /// The window of <see cref="ProgressDialog"/>, bound to it. Only the dialog's Close closes it;
    /// the user's close request counts as Cancel.
    /// </summary>
    public partial class ProgressDialogWindow : StandaloneMetroWindow
    {
        private readonly ProgressDialog dialog;

        internal ProgressDialogWindow(ProgressDialog dialog) : base(StringResourceLoader.Instance, dialog)
        {
            InitializeComponent();
            this.dialog = dialog;
            DataContext = dialog;
            cancelButton.Content = MetroStringReporter.TryFindResourceString(MetroString.Cancel);
        }

        internal bool CanClose { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!CanClose)
            {
                e.Cancel = true;
                CancelButton_Click(this, null);
            }
            base.OnClosing(e);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            dialog.IsCanceled = true;
            cancelButton.IsEnabled = false;
        }
    }
}
