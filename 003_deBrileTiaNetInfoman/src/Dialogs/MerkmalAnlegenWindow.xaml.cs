/*
 * Modal dialog for creating an attribute. The existing attributes passed to the constructor let
 * the view model reject a short text that is already in use, and Merkmal returns the new record
 * after the dialog closes.
 */
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.NetInfoman.Controls;
using System.Collections.ObjectModel;
using System.Windows;

namespace de.BrileTia.NetInfoman.Dialogs
{
    /// <summary>
    /// Interaction logic for MerkmalAnlegenWindow.xaml
    /// </summary>
    public partial class MerkmalAnlegenWindow : NetInfomanWindow
    {
        public MerkmalAnlegenWindow(ObservableCollection<Merkmal> items)
        {
            InitializeComponent();
            // Set after InitializeComponent because the view model is created by the XAML; the
            // setter refreshes the duplicate check.
            vModel.Merkmale = items;
        }

        public MERKMAL Merkmal
        {
            get { return vModel.GetGenericBaseObject(); }
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Return and F2 accept only while OkEnabled holds, so confirming from the keyboard follows
        /// the same rule as the OK button.
        /// </summary>
        private void MetroWindow_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    DialogResult = false;
                    break;
                case System.Windows.Input.Key.Return:
                case System.Windows.Input.Key.F2:
                    if (vModel.OkEnabled)
                        DialogResult = true;
                    break;
            }
        }

        /// <summary>
        /// Moves keyboard focus into the short text box once the window is loaded.
        /// </summary>
        private void NetInfomanWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ControlzEx.KeyboardNavigationEx.Focus(kurztextEingabe);
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
