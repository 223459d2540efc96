/*
 * Modal dialog that lists one customer's purchased items; the customer number goes to the view
 * model, which loads the items, and after an accepted dialog the caller reads SelectedIdent.
 */
using de.BrileTia.NetInfoman.Controls;
using System.Windows;

namespace de.BrileTia.NetInfoman.Dialogs
{
    /// <summary>
    /// Interaction logic for KundenEinkaufeAnzeigen.xaml
    /// </summary>
    public partial class KundenEinkaufeAnzeigen : NetInfomanWindow
    {
        public KundenEinkaufeAnzeigen(int kundennummer)
        {
            InitializeComponent();
            // The view model is created by the XAML, so the number can only be set after
            // InitializeComponent; setting it starts loading the items.
            vModel.Kundennummer = kundennummer;
        }

        /// <summary>
        /// Nummer of the selected item, or 0 when nothing is selected.
        /// </summary>
        public int SelectedIdent
        {
            get { return vModel.SelectedItem?.Nummer ?? 0; }
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// F2 accepts only when an item is selected, which matches the enabled state of the OK
        /// button; Escape always cancels.
        /// </summary>
        private void MetroWindow_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    DialogResult = false;
                    break;
                case System.Windows.Input.Key.F2:
                    if (vModel.OkEnabled)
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
