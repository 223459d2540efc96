/*
 * Edits supplier records chosen from the supplier entries that the base class lists. A selection
 * change reads the record on a background task. A version counter lets only the newest read become
 * SelectedSupplier, and the view model then watches that supplier for edits so it can flag unsaved
 * changes. The tab view models are created on first use and hold this instance to reach the
 * current supplier. Save writes the supplier record, then the calculation file, then hands over to
 * the base class. The nested Weiteres view model manages the supplier's ILN numbers and opens its
 * homepage.
 */
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    public class LieferantenAdressEditorViewModel : MerkmalAuswahlViewModelBase
    {
        public LieferantenAdressEditorViewModel() : base(MERKMALTYPE.Lieferanten)
        {
            // Outside the designer the supplier selection flyout starts open.
            if (!this.IsInDesignMode())
                _LieferantenSelectIsOpen = true;

            SelectFirstOrNoneOnLoad = true;
            EnableEditCopy = true;
            NotifyOnUnsavedChanges = true;
            // The Changing event starts the background load of the new record, and the Changed
            // event refreshes the calculation value that depends on the selected number.
            this.SelectedItemChanging += LieferantenadressdatenBearbeitenViewModel_SelectedItemChanging;
            this.SelectedItemChanged += LieferantenAdressEditorViewModel_SelectedItemChanged;
        }

        private LieferantenAdressEditorAllgemeinViewModel _Allgemein;
        private LieferantenAdressEditorAdressenViewModel _Bestelladresse;
        private RelayICommand _CloseFlyoutCommand;
        private LieferantenAdressEditorDokumente _Dokumente;
        /// <summary>
        /// Nullable, so HasValue records whether the calculation file has already been read.
        /// </summary>
        private KALKULATION? _Kalkulationsliste;
        private bool _LieferantenSelectIsOpen;
        private RelayICommand _OpenSelectLieferantCommand;
        private LieferantenAdressEditorAdressenViewModel _Reklamationsadresse;
        private Lieferant _SelectedSupplier;
        private LieferantenAdressEditorAdressenViewModel _Vertreteradressen;
        private LieferantenAdressEditorWeitresViewModel _Weiteres;
        /// <summary>
        /// Each selection change increments _LadeVersion, and a finished load publishes its result
        /// only if the counter still holds the value it took. _LadeLock makes that check and the
        /// assignment one step between concurrent loads.
        /// </summary>
        private int _LadeVersion;
        private readonly object _LadeLock = new object();

        public LieferantenAdressEditorAllgemeinViewModel Allgemein
        {
            get
            {
                // Each tab view model here and below is built on first access with this instance
                // as owner, and the same instance is returned afterwards.
                if (_Allgemein == null)
                    _Allgemein = new LieferantenAdressEditorAllgemeinViewModel(this);

                return _Allgemein;
            }
        }

        public LieferantenAdressEditorAdressenViewModel Bestelladresse
        {
            get
            {
                if (_Bestelladresse == null)
                    _Bestelladresse = new LieferantenAdressEditorAdressenViewModel(this, REKLABEST_ADRTYPE.Bestelladresse);

                return _Bestelladresse;
            }
        }

        public ICommand CloseFlyoutCommand
        {
            get
            {
                if (_CloseFlyoutCommand == null)
                    _CloseFlyoutCommand = new RelayICommand(p => LieferantenSelectIsOpen = false);

                return _CloseFlyoutCommand;
            }
        }

        public LieferantenAdressEditorDokumente Dokumente
        {
            get
            {
                if (_Dokumente == null)
                    _Dokumente = new LieferantenAdressEditorDokumente(this);

                return _Dokumente;
            }
        }

        public KALKULATION Kalkulationsliste
        {
            get
            {
                // The file is read once per instance. After a failed read the field stays empty,
                // so the next access tries the file again.
                if (!_Kalkulationsliste.HasValue)
                {
                    try
                    {
                        _Kalkulationsliste = KalkDBA.ReadFile(MerkmalType);
                    }
                    catch (Exception ex)
                    {
                        // Anzeigemeldung.
                        MetroMessageBox.Show(
                            App.FindString("kalkulationNichtGeladen", ex.Message),
                            App.FindString("fehler"));
                    }
                }
                return _Kalkulationsliste.Value;
            }
        }

        public bool LieferantenSelectIsOpen
        {
            get { return _LieferantenSelectIsOpen; }
            set { _LieferantenSelectIsOpen = value; RaisePropertyChanged("LieferantenSelectIsOpen"); }
        }

        public ICommand OpenSelectLieferantCommand
        {
            get
            {
                if (_OpenSelectLieferantCommand == null)
                    _OpenSelectLieferantCommand = new RelayICommand(p => LieferantenSelectIsOpen = true);

                return _OpenSelectLieferantCommand;
            }
        }

        public LieferantenAdressEditorAdressenViewModel Reklamationsadresse
        {
            get
            {
                if (_Reklamationsadresse == null)
                    _Reklamationsadresse = new LieferantenAdressEditorAdressenViewModel(this, REKLABEST_ADRTYPE.Reklamationsadresse);

                return _Reklamationsadresse;
            }
        }

        public double SelectedKalkulation
        {
            get
            {
                // The value exists only for a supplier whose Nummer is above 0; otherwise NaN is
                // returned. The list is indexed by SelectedNummer from the base class and stores
                // hundredths, so a stored 1250 reads as 12.5.
                if ((SelectedSupplier?.Nummer ?? -1) > 0)
                    return Kalkulationsliste.werte[SelectedNummer] / 100D;
                else
                    return double.NaN;
            }
            set
            {
                // The value is stored as rounded hundredths. Math.Round rounds midpoints to even,
                // so 0.125 becomes 12.5 and is stored as 12.
                Kalkulationsliste.werte[SelectedNummer] = (int)Math.Round(value * 100D);
                UnsavedChanges = true;
                RaisePropertyChanged("SelectedKalkulation");
            }
        }

        public Lieferant SelectedSupplier
        {
            get { return _SelectedSupplier; }
            set
            {
                // The -= before += keeps one subscription when the same supplier object is
                // assigned again. SelectedKalkulation is raised as well because its NaN case
                // depends on the supplier.
                _SelectedSupplier = value;
                if (value != null)
                {
                    // Nur auf Änderungen bei einem neuen Kunden reagieren.
                    _SelectedSupplier.PropertyChanged -= SelectedSupplier_PropertyChanged;
                    _SelectedSupplier.PropertyChanged += SelectedSupplier_PropertyChanged;
                }
                RaisePropertyChanged("SelectedSupplier");
                RaisePropertyChanged("SelectedKalkulation");
            }
        }

        public LieferantenAdressEditorAdressenViewModel Vertreteradressen
        {
            get
            {
                if (_Vertreteradressen == null)
                    _Vertreteradressen = new LieferantenAdressEditorAdressenViewModel(this, REKLABEST_ADRTYPE.Vertreteradresse);

                return _Vertreteradressen;
            }
        }

        public LieferantenAdressEditorWeitresViewModel Weiteres
        {
            get
            {
                if (_Weiteres == null)
                    _Weiteres = new LieferantenAdressEditorWeitresViewModel(this);

                return _Weiteres;
            }
        }

        protected override void AdditionalAdd(Merkmal neues)
        {
            // A new entry gets an empty supplier record under its number, so a later read of that
            // number finds a record.
            LieferantenDBA.SchreibeRecord(neues.Nummer, new LIEFERANT());
        }

        protected override void AdditionalRemove()
        {
            // The folder removed is the parent directory of the document database file. Reading
            // Dokumente here creates that view model if it did not exist yet.
            LieferantenDBA.LoescheRecord(SelectedNummer);
            // Dokumente Ordner loeschen.
            var ordnerPfad = Dokumente?.Datenbank?.FileName;
            if (!string.IsNullOrWhiteSpace(ordnerPfad))
            {
                ordnerPfad = Path.GetDirectoryName(ordnerPfad);
                // Errors while deleting the folder are ignored, so the record removal above stands
                // either way.
                try
                {
                    Directory.Delete(ordnerPfad, true);
                }
                catch (Exception)
                {
                }
            }
        }

        protected override IInfomanStructWrapper GetItemToClear()
        {
            return SelectedSupplier;
        }
        protected override void Save(Merkmal itemToSave)
        {
            // The supplier record is written first. If the calculation file cannot be written, the
            // exception stops the method before base.Save, but the supplier record is already
            // stored.
            DBManagerBase.Current.LieferantenDB.WriteRecord(SelectedSupplier.Nummer, SelectedSupplier.GetGenericBaseObject());
            if (!KalkDBA.WriteFile(this.MerkmalType, Kalkulationsliste))
                throw new Infoman.InfomanException(App.FindString("kalkulationKannNichtGeupdatetWerden"));

            base.Save(itemToSave);
        }
        private void LieferantenadressdatenBearbeitenViewModel_SelectedItemChanging(object sender, SelectionChangingEventArgs<Merkmal> e)
        {
            // Laden jetzt im Backgroundthread.
            int version = System.Threading.Interlocked.Increment(ref _LadeVersion);
            // The record is read on a thread-pool thread, so SelectedSupplier and its change
            // notifications are set from that thread.
            Task.Run(new Action(() =>
            {
                try
                {
                    var geladen = new Lieferant(DBManagerBase.Current.LieferantenDB.ReadRecord(e.Number), e.Number);
                    // Only the most recent selection may set the supplier.
                    lock (_LadeLock)
                    {
                        // For example, selection A takes version 1 and selection B takes version
                        // 2. If A finishes after B, 1 no longer equals 2, so A's supplier is
                        // discarded.
                        if (version == System.Threading.Volatile.Read(ref _LadeVersion))
                            this.SelectedSupplier = geladen;
                    }
                }
                catch (Exception ex)
                {
                    // Anzeigemeldung.
                    MetroMessageBox.Show(
                        App.FindString("fehlerBeimLaden", ex.Message),
                        App.FindString("fehler"));
                }
            }));
        }
        private void LieferantenAdressEditorViewModel_SelectedItemChanged(object sender, SelectionChangedEventArgs<Merkmal> e)
        {
            // The selected number has changed, so the calculation value is re-read even if the new
            // supplier is still loading.
            RaisePropertyChanged("SelectedKalkulation");
        }
        private void SelectedSupplier_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Änderungsbenachrichtigung für das Haupteditorfenster.
            UnsavedChanges = true;
            // Änderung in Tracefenster vermerken.
            TraceDisplay.WriteNotifyBaseIfOpen(sender, e.PropertyName);
        }
    }

    /// <summary>
    /// Backs the further-information tab: a fixed set of ILN number rows and a command that opens
    /// the supplier's website.
    /// </summary>
    public class LieferantenAdressEditorWeitresViewModel : NotifyBase
    {
        private List<ILNNummer> _ILNNummern;
        private RelayICommand _OpenHomepageCommand;
        private LieferantenAdressEditorViewModel lieferantenadressdatenBearbeitenViewModel;
        public LieferantenAdressEditorWeitresViewModel(LieferantenAdressEditorViewModel lieferantenadressdatenBearbeitenViewModel)
        {
            this.lieferantenadressdatenBearbeitenViewModel = lieferantenadressdatenBearbeitenViewModel;
        }
        public List<ILNNummer> ILNNummern
        {
            get
            {
                if (_ILNNummern == null)
                {
                    // The list is built once with LIEFERANT.MAX_ILNUMMERN rows. Row i reads and
                    // writes slot i of the current supplier's arrays, so the rows follow whichever
                    // supplier is loaded.
                    _ILNNummern = new List<ILNNummer>();
                    for (int i = 0; i < LIEFERANT.MAX_ILNUMMERN; i++)
                    {
                        _ILNNummern.Add(new ILNNummer(lieferantenadressdatenBearbeitenViewModel, this, i));
                    }
                }
                return _ILNNummern;
            }
        }
        public ICommand OpenHomepageCommand
        {
            get
            {
                if (_OpenHomepageCommand == null)
                    _OpenHomepageCommand =
                        new RelayICommand(
                            p => !string.IsNullOrWhiteSpace(lieferantenadressdatenBearbeitenViewModel.SelectedSupplier?.Webseite),
                            p =>
                            {
                                try
                                {
                                    // Process.Start hands the text to the shell. Any error it
                                    // throws is shown as a message.
                                    System.Diagnostics.Process.Start(lieferantenadressdatenBearbeitenViewModel.SelectedSupplier.Webseite);

                                }
                                catch (Exception ex)
                                {
                                    // Anzeigemeldung.
                                    MetroMessageBox.Show(
                                        ex.Message,
                                        App.FindString("fehler"));
                                }
                            });

                return _OpenHomepageCommand;
            }
        }
        /// <summary>
        /// One ILN row. It holds no number itself and reads and writes the current supplier's
        /// ILNummern and InvNummern at Index.
        /// </summary>
        public class ILNNummer : NotifyBase
        {
            private readonly LieferantenAdressEditorViewModel lieferantenadressdatenBearbeitenViewModel;
            private readonly LieferantenAdressEditorWeitresViewModel lieferantenAdressEditorWeitresViewModel;
            private int _Index;
            private string _Name;
            public ILNNummer(LieferantenAdressEditorViewModel lieferantenadressdatenBearbeitenViewModel, LieferantenAdressEditorWeitresViewModel lieferantenAdressEditorWeitresViewModel, int index)
            {
                this.lieferantenadressdatenBearbeitenViewModel = lieferantenadressdatenBearbeitenViewModel;
                this.lieferantenAdressEditorWeitresViewModel = lieferantenAdressEditorWeitresViewModel;
                _Index = index;
                // The display name counts from 1, so index 0 is shown as number 1.
                _Name = App.FindString("ilnNRX", index + 1);
                // Listening to the editor lets the row refresh its bindings when another supplier
                // is loaded.
                this.lieferantenadressdatenBearbeitenViewModel.PropertyChanged += LieferantenadressdatenBearbeitenViewModel_PropertyChanged;
            }
            public int Index { get { return _Index; } }
            public int InvNummer
            {
                // Reads as 0 when no supplier or no array is loaded.
                get { return lieferantenadressdatenBearbeitenViewModel.SelectedSupplier?.InvNummern?[Index] ?? 0; }
                set
                {
                    if (lieferantenadressdatenBearbeitenViewModel.SelectedSupplier?.InvNummern != null)
                        lieferantenadressdatenBearbeitenViewModel.SelectedSupplier.InvNummern[Index] = value;
                    RaisePropertyChanged("Value");
                }
            }
            public string Name { get { return _Name; } }

            public string Value
            {
                get { return lieferantenadressdatenBearbeitenViewModel.SelectedSupplier?.ILNummern?[Index]; }
                set
                {
                    if (lieferantenadressdatenBearbeitenViewModel.SelectedSupplier?.ILNummern != null)
                    {
                        // Only an empty value, which clears the slot, or exactly 13 characters is
                        // accepted. With 12 characters the length warning appears and the old
                        // value stays. The characters are not checked to be digits.
                        if (string.IsNullOrEmpty(value) || value.Length == 13)
                        {
                            ILNNummer vorhandene;
                            // A non-empty value already held by another row is refused, and the
                            // warning names that row.
                            if (!TryFindExisting(value, out vorhandene))
                                lieferantenadressdatenBearbeitenViewModel.SelectedSupplier.ILNummern[Index] = value;
                            else
                                MetroMessageBox.Show(
                                        App.FindString("ilnNummernXBereitsVorhandenAlsYHinweis", value, vorhandene.Name),
                                        App.FindString("fehler"),
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Warning);
                        }
                        else
                            MetroMessageBox.Show(
                                        App.FindString("ilnNummernLaengenHinweis"),
                                        App.FindString("fehler"),
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Warning);
                    }
                    // Raised in every case, so after a refused input the binding falls back to the
                    // stored value.
                    RaisePropertyChanged("Value");
                }
            }

            private void LieferantenadressdatenBearbeitenViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "SelectedSupplier")
                    RaisePropertyChanged(string.Empty);
            }

            private bool TryFindExisting(string value, out ILNNummer vorhandene)
            {
                // An empty value never counts as a duplicate, so any number of rows may be empty.
                if (string.IsNullOrEmpty(value))
                {
                    vorhandene = null;
                    return false;
                }

                foreach (var item in lieferantenAdressEditorWeitresViewModel.ILNNummern)
                {
                    // In sich musst du nicht vergleichen.
                    if (item == this)
                        continue;

                    // Other rows are compared by exact string equality, and the first match is
                    // returned.
                    if (item.Value == value)
                    {
                        vorhandene = item;
                        return true;
                    }
                }

                vorhandene = null;
                return false;
            }
        }
    }
}
