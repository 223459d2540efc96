using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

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

        private LoadDialog(Action action)
        {
            InitializeComponent();
            this.action = action;
        }

        /// <summary>
        /// Blocks the caller until the action has run on a worker thread.
        /// </summary>
        public static void ShowLoad(Action action)
        {
            var dialog = new LoadDialog(action);
            dialog.ShowDialog();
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
                    allowClose = true;
                    // Close must run on the UI thread, because the continuation runs on a pool
                    // thread.
                    Dispatcher.Invoke(this.Close);
                });
        }
    }
}
