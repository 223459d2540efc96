/*
 * Code-behind for a dialog where the user picks a part from a supplier's list or types a part
 * number. The view model vModel holds the supplier, goods group and selection. After Show returns
 * true, the caller reads IdentNummer and SelectedEinzelteil. OK and F2 close with true, while
 * Cancel and Escape close with false. Closing the window cancels any part list still loading.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using de.BrileTia.NetInfoman.Controls;
using de.BrileTia.Infoman.DBA.WPF;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
	[AboutButtonAttribute]
    [SettingsButtonAttribute]
    public partial class EinzelteilSuchenEingeben : NetInfomanWindow
	{
		#region constructor
		public EinzelteilSuchenEingeben(int lieferant, int warengruppe)
		{
			InitializeComponent();
            // The view model loads parts only for a supplier above 0, so with 0 the empty search
            // list is hidden and only typing a number remains.
            if (lieferant == 0)
                searchGrid.Visibility = Visibility.Collapsed;
            vModel.Warengruppe = warengruppe;
            vModel.Lieferant = lieferant;
		}
		#endregion
		public string IdentNummer { get => vModel.Identnummer; }

        public Einzelteil SelectedEinzelteil { get => vModel.SelectedEinzelteil; }

        #region Methods
        public bool? Show()
        {
            return ShowDialog();
        }
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Stops the background load so it no longer reads the databases or fills the list after
        /// the dialog is gone.
        /// </summary>
        private void MetroWindow_Closing(object sender, CancelEventArgs e)
        {
            vModel.CancelLoading();
        }

        private void MetroWindow_KeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.Escape:
                    DialogResult = false;
                    break;
                // F2 closes with true only when the view model reports a non-blank number;
                // otherwise the key does nothing.
                case Key.F2:
                    if(vModel.OkEnabled)
                        DialogResult = true;
                    break;
            }
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        #endregion
    }
}
