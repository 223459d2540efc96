/*
 * Shows a dialog for choosing two whole numbers that share the range given to the constructor. The
 * caller reads them back through Lower and Upper after the dialog closes. OK becomes available
 * only when both values are set and differ, and the OK and Cancel buttons close the dialog with
 * true or false.
 */
using System.Windows;

namespace de.BrileTia.NetInfoman.KundenBearbeiten
{
    /// <summary>
    /// Interaction logic for KundeKopieren.xaml
    /// </summary>
    public partial class KundeKopieren : Controls.NetInfomanWindow
    {
        public KundeKopieren(int min, int max)
        {
            InitializeComponent();
            // Both controls get the same bounds, so neither can be set outside min to max.
            low.Minimum = upper.Minimum = min;
            low.Maximum = upper.Maximum = max;
        }

        public int? Lower
        {
            get { return (int?)low.Value; }
            set { low.Value = value; }
        }
        public int? Upper
        {
            get { return (int?)upper.Value; }
            set { upper.Value = value; }
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        private void EnableDisableOk()
        {
            // The order of the two values is not checked: low 5 and upper 3 still enables OK. Only
            // equal or missing values disable it.
            ok.IsEnabled = low.Value != null && upper.Value != null && low.Value != upper.Value;
        }
        private void low_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            EnableDisableOk();
        }
        private void ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        private void upper_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            EnableDisableOk();
        }
    }
}
