/*
 * Modal dialog that edits a customer's address fields, bound to a Kunde view model declared in the
 * XAML. Kunde loads a KUNDE record into that view model and reads it back; OK or F2 accept the
 * dialog, and Cancel or Escape reject it.
 */
using de.BrileTia.Infoman.DBA;
using de.BrileTia.NetInfoman.Controls;
using System.Windows;

namespace de.BrileTia.NetInfoman.Dialogs
{
    /// <summary>
    /// Interaction logic for KundenadresseBearbeiten.xaml
    /// </summary>
    public partial class KundenadresseBearbeiten : NetInfomanWindow
    {
        public KundenadresseBearbeiten()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set before showing the dialog to fill the bound fields; read after it closes to get the
        /// record from the view model.
        /// </summary>
        public KUNDE Kunde
        {
            get { return vModel.GetGenericBaseObject(); }
            set { vModel.SetBaseObject(value); }
        }

        /// <summary>
        /// Hides Window.Show so that callers always get a modal dialog; the result is true for OK
        /// or F2 and false for Cancel or Escape.
        /// </summary>
        public new bool? Show()
        {
            return base.ShowDialog();
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Setting DialogResult closes the modal window, so F2 accepts exactly like OK, without any
        /// check.
        /// </summary>
        private void MetroWindow_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    DialogResult = false;
                    break;
                case System.Windows.Input.Key.F2:
                    DialogResult = true;
                    break;
            }
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
