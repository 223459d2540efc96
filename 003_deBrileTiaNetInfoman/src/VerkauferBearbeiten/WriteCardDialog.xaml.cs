/*
 * A MahApps custom dialog whose close button hands the dialog itself to a callback supplied at
 * construction; the dialog never closes itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.NetInfoman.VerkauferBearbeiten {
    /// <summary>
    /// Interaktionslogik für WriteCardDialog.xaml
    /// </summary>
    public partial class WriteCardDialog : MahApps.Metro.Controls.Dialogs.CustomDialog {
        private Action<WriteCardDialog> closeCallback;
        public WriteCardDialog(Action<WriteCardDialog> closeCallback) {
            this.closeCallback = closeCallback;
            InitializeComponent();
        }

        private void closeButton_Click(object sender, RoutedEventArgs e){
            // The callback must not be null, or clicking close throws.
            closeCallback(this);
        }
    }
}
