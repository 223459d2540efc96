/*
 * Shows the used entries of a feature list database, sorted by record number, and returns the
 * selected one through SelectedItem.
 */
using System.Linq;
using System.Windows;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;

namespace de.BrileTia.Infoman.Dialogs
{
    /// <summary>
    /// Picks one used entry of a feature list database.
    /// </summary>
    public partial class MerkmalAuswahlDialog : Window
    {
        public MerkmalAuswahlDialog(DatenbankBase<MERKMALDATENSATZ, DBAHEADER> datenbank)
        {
            InitializeComponent();
            Liste.ItemsSource = datenbank.ReadComplete()
                .Where(e => e.Value.IsUsed)
                .OrderBy(e => e.Key)
                .Select(e => new Merkmal(e.Value.md_m, e.Key))
                .ToList();
        }

        public Merkmal SelectedItem => Liste.SelectedItem as Merkmal;

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Pressing OK without a selection leaves the dialog open, because DialogResult is set
            // only when an entry is selected.
            if (SelectedItem != null)
                DialogResult = true;
        }
    }
}
