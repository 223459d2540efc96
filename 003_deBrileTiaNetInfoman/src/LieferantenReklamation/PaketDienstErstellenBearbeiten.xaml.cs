using System.Windows;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
    /// <summary>
    /// Enters or changes a parcel service: sender, standard number and telephone.
    /// </summary>
    public partial class PaketDienstErstellenBearbeiten : Window
    {
        public PaketDienstErstellenBearbeiten()
        {
            InitializeComponent();
        }

        /// <summary>The parcel service shown and, after OK, the one entered.</summary>
        public PAKETDIENST Paketdienst
        {
            get
            {
                var p = new Paketdienst(paketdienst) { Name = versender.Text, Standartnummer = standard.Text, Telefon = telefon.Text };
                return p.GetGenericBaseObject();
            }
            set
            {
                paketdienst = value;
                versender.Text = value.sVersender;
                standard.Text = value.sStandard;
                telefon.Text = value.sTelefon;
            }
        }

        private PAKETDIENST paketdienst;

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
