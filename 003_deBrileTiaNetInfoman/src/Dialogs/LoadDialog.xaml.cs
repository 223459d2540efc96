using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using de.BrileTia.Metro.Dialogs;

namespace de.BrileTia.NetInfoman.Dialogs
{
    /// <summary>
    /// Interaction logic for LoadDialog.xaml
    /// </summary>
    public partial class LoadDialog : Window
    {
        /// <summary>
        /// Closing is blocked until the action has finished, so the user cannot dismiss the dialog
        /// early.
        /// </summary>
        private bool allowClose = false;
        Action action;
        private Exception error;

        private LoadDialog(Action action)
        {
            InitializeComponent();
            this.action = action;
        }

        /// <summary>
        /// Blocks the caller until the action has run on a worker thread; an error of the action is
        /// shown to the user.
        /// </summary>
        public static void ShowLoad(Action action)
        {
            var dialog = new LoadDialog(action);
            dialog.ShowDialog();
            if (dialog.error != null)
                MetroMessageBox.Show(App.FindString("fehlerBeimLaden", dialog.error.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
        }

        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = !allowClose;
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The continuation runs whether the action succeeds or throws, so the dialog always
            // closes.
            var task = Task.Run(action).ContinueWith((t) =>
                {
                    if (t.IsFaulted)
                        error = t.Exception.InnerException ?? t.Exception;
                    allowClose = true;
                    // Close must run on the UI thread, because the continuation runs on a pool
                    // thread.
                    Dispatcher.Invoke(this.Close);
                });
        }
    }
}
