using System.Linq;
using System.Windows;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;

namespace de.BrileTia.Infoman.WPF.Dialogs
{
    /// <summary>
    /// Picks one entry of a feature list (<see cref="Mmlib"/>) from a combo box.
    /// </summary>
    public partial class MerkmalAuswahlComboBox : Window
    {
        /// <param name="typ">the feature list</param>
        /// <param name="nurBenutzte">true: only the used entries are offered</param>
        public MerkmalAuswahlComboBox(MERKMALTYPE typ, bool nurBenutzte)
        {
            InitializeComponent();
            Auswahl.ItemsSource = Mmlib.ReadComplete(typ)
                .Select((m, i) => new Merkmal(m, i + 1))
                .Where(m => !nurBenutzte || m.Used != 0)
                .ToList();
            Auswahl.SelectedIndex = 0;
        }

        public Merkmal SelectedMerkmal => Auswahl.SelectedItem as Merkmal;

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedMerkmal != null)
                DialogResult = true;
        }
    }
}
