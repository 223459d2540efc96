using System.Windows;
using de.BrileTia.Core;
using de.BrileTia.NetInfoman.Dialogs;

namespace de.BrileTia.NetInfoman.KundenBearbeiten
{
    public partial class KundenEditor
    {
        /// <summary>
        /// Edits the address of the customer in <see cref="KundenadresseBearbeiten"/>; on OK the
        /// edit copy takes the changed record and its address block is generated again.
        /// </summary>
        private void adresseBearbeiten_Click(object sender, RoutedEventArgs e)
        {
            var kunde = vModel.SelectedItemEditCopy;
            if (kunde == null)
                return;
            var dialog = new KundenadresseBearbeiten { Owner = this, Kunde = kunde.GetGenericBaseObject() };
            if (dialog.Show() != true)
                return;
            kunde.SetBaseObject(dialog.Kunde);
            vModel.GenerateAdressData.ExecuteIfEnabled();
        }
    }
}
