using System.Windows.Controls;

namespace de.BrileTia.NetInfoman.KundenBearbeiten
{
    /// <summary>
    /// The print tab of the customer editor (KundenDruck.xaml) over <see cref="KundenDruckViewModel"/>.
    /// </summary>
    public partial class KundenDruck : UserControl
    {
        public KundenDruck()
        {
            InitializeComponent();
        }
    }
}
