using System.Windows;
using System.Windows.Controls;
using de.BrileTia.Infoman.DBA;

namespace de.BrileTia.Infoman.WPF.Dialogs
{
    /// <summary>
    /// Picks one of the predefined texts of a selection list (<see cref="AuswahlDba"/>).
    /// </summary>
    public partial class AuswahlDateiAuswahl : Window
    {
        /// <param name="liste">the list whose texts are offered</param>
        /// <param name="freitextErlaubt">true: the text may also be typed or changed before it is taken</param>
        public AuswahlDateiAuswahl(AUSWAHLLISTE liste, bool freitextErlaubt)
        {
            InitializeComponent();
            Liste.ItemsSource = AuswahlDba.DatabaseIsInitialized() ? AuswahlDba.LeseListe(liste) : new System.Collections.Generic.List<string>();
            Freitext.IsReadOnly = !freitextErlaubt;
        }

        /// <summary>
        /// The chosen (or typed) text.
        /// </summary>
        public string SelectedText { get; private set; }

        private void Liste_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Freitext.Text = Liste.SelectedItem as string ?? string.Empty;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Freitext.Text))
                return;
            SelectedText = Freitext.Text;
            DialogResult = true;
        }
    }
}
