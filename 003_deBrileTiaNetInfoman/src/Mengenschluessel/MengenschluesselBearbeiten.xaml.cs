/*
 * Code-behind for a small window made of a text box and a footer. It builds the XAML content and
 * closes the window when the footer raises CloseClicked.
 */
namespace de.BrileTia.NetInfoman.Mengenschluessel
{
    using de.BrileTia.Infoman.Datei.ConfigLib;
    using de.BrileTia.NetInfoman.Controls;
    using System;
    using System.Windows;

    [ApplicationModule("MengenschluesselBearbeiten", "mengenschluessel")]
    [AboutButton]
    [SettingsButton]
    public partial class MengenschluesselBearbeiten : NetInfomanWindow
    {

        public MengenschluesselBearbeiten()
        {
            this.InitializeComponent();
        }

        private void FooterControl_CloseClicked(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
