using System;
using System.Windows.Input;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.NetInfoman.Dialogs;
using de.BrileTia.NetInfoman.EinzelteilAnzeigen;

namespace de.BrileTia.NetInfoman.KundenBearbeiten
{
    /// <summary>
    /// Purchases of the customer selected in the editor: shows them in
    /// <see cref="KundenEinkaufeAnzeigen"/>, opens the part display for the part chosen there, and
    /// assigns a sold single part to the customer.
    /// </summary>
    public class KundenEinkaufeViewModel : NotifyBase
    {
        private readonly KundenEditorViewModel editor;
        private RelayICommand _Anzeigen;
        private RelayICommand _IdentHinzufuegen;
        private int _IdentNummer;
        private int _SelectedIdent;

        public KundenEinkaufeViewModel(KundenEditorViewModel editor)
        {
            this.editor = editor;
        }

        public ICommand Anzeigen => _Anzeigen ?? (_Anzeigen = new RelayICommand(
            p => editor.SelectedItem != null && editor.SelectedItem.KundeBenutzt,
            p =>
            {
                var dialog = new KundenEinkaufeAnzeigen(editor.SelectedNummer);
                if (dialog.ShowDialog() == true)
                    new EinzelteilAnzeige(SelectedIdent = dialog.SelectedIdent).Show();
            }));

        /// <summary>
        /// Links the part <see cref="IdentNummer"/> with the selected customer. The customer's
        /// record changes (its purchase chain), so it is only done without unsaved changes and the
        /// record is read again afterwards.
        /// </summary>
        public ICommand IdentHinzufuegen => _IdentHinzufuegen ?? (_IdentHinzufuegen = new RelayICommand(
            p => IdentNummer > 0 && editor.SelectedItem != null && editor.SelectedItem.KundeBenutzt && !editor.UnsavedChanges,
            p =>
            {
                try
                {
                    EinzelteileDBA.EinzelteilZuKundeHinzufuegen(IdentNummer, editor.SelectedNummer);
                    editor.SelectedItem.SetBaseObject(Kunddba.LeseKunde(editor.SelectedNummer));
                    editor.ResetEditCopy();
                    IdentNummer = 0;
                }
                catch (Exception ex)
                {
                    MetroMessageBox.Show(App.FindString("derEintagKannNichtGespeichertWerden", ex.Message), App.FindString("fehler"));
                }
            }));

        public int IdentNummer
        {
            get { return _IdentNummer; }
            set { _IdentNummer = value; RaisePropertyChanged(nameof(IdentNummer)); }
        }

        /// <summary>The part chosen last in the purchases dialog, 0 = none.</summary>
        public int SelectedIdent
        {
            get { return _SelectedIdent; }
            set { _SelectedIdent = value; RaisePropertyChanged(nameof(SelectedIdent)); }
        }
    }
}
