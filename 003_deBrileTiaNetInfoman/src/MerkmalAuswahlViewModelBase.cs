/*
 * Lists Merkmal records of one MERKMALTYPE and lets the user search, add, remove and save them.
 * LoadItems reads the whole database of that type, keeps the records that match the search options
 * and sorts them by Kurztext. Changing the type or any search option sets Items to null, so the
 * base class reloads the list. The add and remove commands open the database through Mmlib, do
 * their work and close it in finally. AdditionalAdd and AdditionalRemove give subclasses a hook
 * after each change.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.UI;
using de.BrileTia.Core;
using de.BrileTia.Infoman;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.NetInfoman.Dialogs;

namespace de.BrileTia.NetInfoman
{
    public class MerkmalAuswahlViewModelBase : AuswahlViewModelBase<Merkmal>
    {
        private RelayICommand _AddMerkmalCommand;
        private MERKMALTYPE _MerkmalType;
        private RelayICommand _RemoveMerkmalCommand;
        /// <summary>
        /// The search flags all start true, so by default a search covers both texts and ignores
        /// case.
        /// </summary>
        private bool _SearchIgnoreCase = true;
        private bool _SearchTextInKurztext = true;
        private bool _SearchTextInLangtext = true;

        public MerkmalAuswahlViewModelBase(MERKMALTYPE merkmalType)
        {
            // Assigned through the property so that Items is cleared and the list loads for this
            // type.
            MerkmalType = merkmalType;
        }

        public ICommand AddMerkmalCommand
        {
            get
            {
                if (_AddMerkmalCommand == null)
                    _AddMerkmalCommand = new RelayICommand(
                        (p) =>
                        {
                            // The dialog receives the current item list; if it is cancelled, the
                            // database is never opened.
                            var merkmalAnlegen = new MerkmalAnlegenWindow(Items);
                            if (merkmalAnlegen.ShowDialog() != true) return;
                            var handle = Mmlib.OeffneDatenbank(MerkmalType);
                            try
                            {
                                var merkmal = merkmalAnlegen.Merkmal;
                                // The new record is marked as used before it is written.
                                merkmal.used = 1;
                                var nextNummer = Mmlib.MerkmalAnlegen(MerkmalType, merkmal);
                                // A number of zero or below counts as a failed write and goes to
                                // the catch block, which shows the error.
                                if (nextNummer <= 0)
                                    throw new InfomanException(App.FindString("eintragNichtGeschrieben"));
                                var wrapper = new Merkmal(merkmal, nextNummer);
                                // The new entry is added to the end of the list and stays there
                                // until the next load sorts the list again.
                                Items.Add(wrapper);
                                AdditionalAdd(wrapper);

                                // Selecting the new number goes through SelectedNummer, so a
                                // prompt about pending changes can still appear.
                                SelectedNummer = nextNummer;
                            }
                            catch (Exception ex)
                            {
                                MetroMessageBox.Show(
                                    App.FindString("fehlerBeimErstellen", ex.Message), App.FindString("fehler"));
                            }
                            finally
                            {
                                // Runs after success and after errors alike, so the database is
                                // closed again in every case.
                                Mmlib.SchliesseDatenbank(MerkmalType);
                            }
                        });
                return _AddMerkmalCommand;
            }
        }

        public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> Datenbank
        {
            get
            {
                // Null in the designer or when no DBManagerBase.Current exists; LoadItems uses
                // this value directly.
                return this.IsInDesignMode()
                    ? null
                    : DBManagerBase.Current?.Merkmale[MerkmalType];
            }
        }

        public MERKMALTYPE MerkmalType
        {
            get { return _MerkmalType; }
            set
            {
                _MerkmalType = value;
                Items = null;
                RaisePropertyChanged("MerkmalType");
            }
        }

        public ICommand RemoveMerkmalCommand
        {
            get
            {
                // Enabled only while an item is selected; the user must confirm with "Yes" before
                // anything is deleted.
                if (_RemoveMerkmalCommand == null)
                    _RemoveMerkmalCommand = new RelayICommand(
                        (p) => SelectedItem != null,
                        (p) =>
                        {
                            var result = MetroMessageBox.Show(
                                App.FindString("eintragWirklichLoeschen"), App.FindString("loeschen"),
                                MessageBoxButton.YesNo);
                            if (result != MessageBoxResult.Yes)
                                return;

                            var handle = Mmlib.OeffneDatenbank(MerkmalType);
                            try
                            {
                                Mmlib.MerkmalLoeschen(MerkmalType, SelectedNummer);

                                // Runs before the item is removed from Items, so an override still
                                // sees SelectedItem and SelectedNummer.
                                AdditionalRemove();

                                Items.Remove(SelectedItem);
                                // After the delete, the first remaining item is selected, or none,
                                // only when SelectFirstOrNoneOnLoad is set.
                                if (SelectFirstOrNoneOnLoad)
                                    SelectFirstOrNone();
                            }
                            catch (Exception ex)
                            {
                                MetroMessageBox.Show(App.FindString("fehlerBeimLoeschen", ex.Message),
                                                     App.FindString("fehler"));
                            }
                            finally
                            {
                                Mmlib.SchliesseDatenbank(MerkmalType);
                            }
                        });
                return _RemoveMerkmalCommand;
            }
        }

        public bool SearchIgnoreCase
        {
            get { return _SearchIgnoreCase; }
            set
            {
                _SearchIgnoreCase = value;
                RaisePropertyChanged("SearchIgnoreCase");
                Items = null;
            }
        }

        public bool SearchTextInKurztext
        {
            get { return _SearchTextInKurztext; }
            set
            {
                _SearchTextInKurztext = value;
                RaisePropertyChanged("SearchTextInKurztext");
                // At least one search field stays on. Turning Kurztext off while Langtext is off
                // switches Langtext back on, and the field is written directly so the Langtext
                // setter's logic does not run.
                if (!value && !SearchTextInLangtext)
                {
                    _SearchTextInLangtext = true;
                    RaisePropertyChanged("SearchTextInLangtext");
                }
                Items = null;
            }
        }

        public bool SearchTextInLangtext
        {
            get { return _SearchTextInLangtext; }
            set
            {
                _SearchTextInLangtext = value;
                RaisePropertyChanged("SearchTextInLangtext");
                // Mirrors SearchTextInKurztext: turning off the last active field re-enables the
                // other one.
                if (!value && !SearchTextInKurztext)
                {
                    _SearchTextInKurztext = true;
                    RaisePropertyChanged("SearchTextInKurztext");
                }
                Items = null;
            }
        }

        protected virtual void AdditionalAdd(Merkmal neues)
        {
        }

        protected virtual void AdditionalRemove()
        {
        }

        /// <summary>
        /// The record index from ReadComplete becomes the item's Nummer. The callback returns false
        /// once cancellation is requested, which is meant to end the read early. The result is
        /// sorted by Kurztext with the default string comparer.
        /// </summary>
        protected override ObservableCollection<Merkmal> LoadItems(CancellationToken cancelationToken)
        {
            var ret = new ObservableCollection<Merkmal>();

            Datenbank.ReadComplete(
                (i, m) =>
                {
                    if (MerkmalMatchesCurrentSearch(ref m))
                        ret.Add(new Merkmal(m.md_m, i));
                    return !cancelationToken.IsCancellationRequested;
                });
            return new ObservableCollection<Merkmal>(ret.OrderBy(m => m.Kurztext));
        }

        protected virtual bool MerkmalMatchesCurrentSearch(ref MERKMALDATENSATZ mm)
        {
            // Records with a blank short text are always excluded, even when the search is empty.
            if (string.IsNullOrWhiteSpace(mm.md_m.mmkurz))
                return false;
            if (string.IsNullOrWhiteSpace(SearchText))
                return true;

            // Example: the search "rot" with SearchIgnoreCase set matches the Kurztext "Rotwein";
            // with case-sensitive search it does not.
            var comparison = SearchIgnoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;

            if (SearchTextInKurztext && mm.md_m.mmkurz.IndexOf(SearchText, comparison) >= 0)
                return true;
            if (SearchTextInLangtext && mm.md_m.mmtext.IndexOf(SearchText, comparison) >= 0)
                return true;
            return false;
        }

        protected override void Save(Merkmal itemToSave)
        {
            // A false result becomes an exception, which SaveCommand catches and shows to the
            // user.
            if (!Mmlib.SchreibeMerkmal(MerkmalType, itemToSave.Nummer, itemToSave.GetGenericBaseObject()))
                throw new InfomanException(App.FindString("merkmalKonnteNichtGeschriebenWerden"));
        }
    }
}
