/*
 * Loads repairs from the repair database in a background task, filters them by branch, and derives
 * a second list from them that keeps only the rows matching the search text; the view binds to
 * that derived list. Changes flow down a chain of null resets: a new SelectedFilialID clears
 * Reparaturen, a new Reparaturen or search text clears ReparaturenFiltered, and the next binding
 * read of a cleared property starts the background work again. Results are published by setting
 * the property, which raises PropertyChanged so the bindings read it again. The commands act on
 * SelectedReparatur. They write to the local repair database and, when running as a till with
 * global data enabled, also to the global data store. Rueckrufinfo is a separate bindable holder
 * for a display name, button content and a value.
 */
namespace de.BrileTia.NetInfoman.Reparaturen
{
    using de.BrileTia.Infoman;
    using de.BrileTia.Infoman.DBA;
    using de.BrileTia.Infoman.DBA.WPF;
    using de.BrileTia.Infoman.DBA.WPF.BaseWrapping;
    using de.BrileTia.Infoman.KassenDB;
    using de.BrileTia.Infoman.KassenDB.WPF;
    using de.BrileTia.Infoman.WPF.Dialogs;
    using de.BrileTia.NetInfoman.LieferantenReklamation;
    using de.BrileTia.Core.UI;
    using de.BrileTia.Metro.Dialogs;
    using de.BrileTia.UI.Controls;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Reflection;

    /// <summary>
    /// Binding source for the repair list window. The lazy getters first return null or an empty
    /// collection and fill it later from a task, so bindings must follow PropertyChanged instead of
    /// reading once.
    /// </summary>
    public class ReparaturenAnzeigenAuswahlViewModel : NotifyBase
    {
        /// <summary>
        /// Wenn die Kasse die Reparatur nach Anzahlung übernehmen soll
        /// </summary>
        private ICommand _InZahlungUebernehmenAnLiederreklaUebergeben;
        /// <summary>
        /// Das komplette Reparatur bearbeiten. In das Dialog Reparaturanlegen gehen.
        /// </summary>
        private ICommand _ReparaturBearbeiten;
        private ICommand _ReparaturDrucken;
        private ObservableCollection<de.BrileTia.Infoman.KassenDB.WPF.Reparatur> _Reparaturen;
        private ObservableCollection<de.BrileTia.Infoman.KassenDB.WPF.Reparatur> _ReparaturenFiltered;
        private string _ReparaturenSerachText;
        private ICommand _ReparaturEntgueltigLoeschen;
        private ICommand _ReparaturListeDrucken;
        private ICommand _ReparaturLoeschenWiederherstellen;
        private ICommand _ReparaturNeu;
        private StatusToStringConvter _RepStatusToStringConverter;
        private ReparaturTypeToStringConverter _RepTypeToStringConverter;
        private List<PropertyInfo> _FilterProperiesList;
        private de.BrileTia.Infoman.KassenDB.WPF.Reparatur _SelectedReparatur;
        private ObservableCollection<Merkmal> _Filialen;
        /// <summary>
        /// Object zum Canceln für die Such und Filer threads
        /// </summary>
        CancellationTokenSource filterReparaturenCancelToken;

        /// <summary>
        /// Gibt die definierten Filialen
        /// </summary>
        public ObservableCollection<Merkmal> Filialen
        {
            get
            {
                // If the branch table is not initialized, the getter returns null and tries again
                // on the next read.
                if (_Filialen == null && Mmlib.DatabaseIsInitialized(MERKMALTYPE.MMT_FILIALEN))
                {
                    // An empty collection is stored before the task starts, so reads made while
                    // loading return it and do not start a second load.
                    _Filialen = new ObservableCollection<Merkmal>();
                    new Task(() =>
                        {
                            // The leading entry has Nummer 0 and the empty-combobox text.
                            // SelectedFilialID treats 0 or less as no chosen branch.
                            var Filframe = new ObservableCollection<Merkmal>() { new Merkmal() { Nummer = 0, Langtext = App.FindString("comboboxLeer") } };
                            var tmpFilialen = Mmlib.ReadComplete(MERKMALTYPE.MMT_FILIALEN);

                            for (int i = 0; i < tmpFilialen.Count; i++)
                            {
                                // The branch records are passed i + 1, so the first record read
                                // gets 1, the third gets 3, and so on after the leading 0 entry.
                                Filframe.Add(new Merkmal(tmpFilialen[i], i + 1));
                            }
                            // Assigning through the property, not the field, raises the Filialen
                            // notification so the combobox picks up the finished list.
                            Filialen = Filframe;
                        }).Start();
                }
                return _Filialen;
            }
            set
            {
                _Filialen = value;
                RaisePropertyChanged("Filialen");
            }
        }

        /// <summary>
        /// Alle Propertys zu "Reparatur" die für den Filter genutzt werden sollen.
        /// </summary>
        public List<PropertyInfo> FilterProperiesList
        {
            get
            {
                // Built once and cached. The order only decides which property
                // ReparaturMatchesFilter checks first, because it returns on the first hit.
                if (_FilterProperiesList == null)
                {
                    _FilterProperiesList = new List<PropertyInfo>();
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.Reparaturnummer)));
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.ZusatzReklanummer)));
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.REP_ALL_KUND_DATA)));
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.Annahmedatum)));
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.Zusatztext)));
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.Preis)));
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.Verkaufer)));
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.ReparaturStatus)));
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.ReparaturTyp)));
                    _FilterProperiesList.Add(typeof(Reparatur).GetProperty(nameof(Reparatur.HerstellerLieferant)));
                }
                return _FilterProperiesList;
            }
        }

        /// <summary>
        /// Wenn die Kasse die Reparatur nach Anzahlung übernehmen soll
        /// </summary>
        public ICommand InZahlungUebernehmenAnLiederreklaUebergeben
        {
            get
            {
                if (_InZahlungUebernehmenAnLiederreklaUebergeben == null)
                    _InZahlungUebernehmenAnLiederreklaUebergeben = new RelayICommand(

                        p =>
                        {
                            // Outside till mode (StartParameter set and IstKasse false), a repair
                            // already handed to a supplier complaint or archived
                            // (ReparaturAufgeloesst) cannot be passed on. With no StartParameter
                            // or in till mode, any selection enables the command.
                            if (App.StartParameter != null && !App.StartParameter.IstKasse)
                                return SelectedReparatur != null && (!SelectedReparatur.IstAnLieferantenReklauebergeben && !SelectedReparatur.ReparaturAufgeloesst);
                            else
                                return SelectedReparatur != null;
                        }

                        ,


                        p =>
                        {
                            // The same split as the check above: back office hands the repair to
                            // supplier complaint handling, a till takes it over into payment.
                            if (!App.StartParameter.IstKasse)
                                AnLieferReklamationUebergeben();
                            else
                                InZahlungUebernehmen();
                        }




                    );
                return _InZahlungUebernehmenAnLiederreklaUebergeben;
            }
        }

        /// <summary>
        /// Gibt true zurück wenn die Anwendung als Kasse gestartet ist.
        /// </summary>
        public bool IsKasse
        {
            get
            {
                return App.StartParameter.IstKasse;
            }
        }
        private bool _IsReparaturSelect = false;
        public bool IsReparaturSelect
        {
            get
            {
                return _IsReparaturSelect;
            }
            set
            {
                _IsReparaturSelect = value;
                RaisePropertyChanged("IsReparaturSelect");
            }
        }

        /// <summary>
        /// Das komplette Reparatur bearbeiten. In das Dialog Reparaturanlegen gehen.
        /// </summary>
        public ICommand ReparaturBearbeiten
        {
            get
            {
                if (_ReparaturBearbeiten == null)
                    _ReparaturBearbeiten = new RelayICommand

                        (
                        p => SelectedReparatur != null && !SelectedReparatur.ReparaturAufgeloesst,
                        p =>
                        {
                            // The dialog gets the value from GetGenericBaseObject. The list row is
                            // only updated from dia.Reparatur.Value when WasChanged is set after
                            // the modal dialog closes.
                            var dia = new ReparaturAnlegenBearbeiten()
                            {
                                Reparatur = this.SelectedReparatur.GetGenericBaseObject()
                            };
                            dia.ShowDialog();

                            if (dia.WasChanged)
                                this.SelectedReparatur.SetBaseObject(dia.Reparatur.Value);
                        });
                return _ReparaturBearbeiten;
            }
        }

        public ICommand ReparaturDrucken
        {
            get
            {
                if (_ReparaturDrucken == null)
                    _ReparaturDrucken = new RelayICommand
                        (
                        p => SelectedReparatur != null && !SelectedReparatur.ReparaturAufgeloesst,
                        p =>
                        {
                            try
                            {
                                // Any exception while printing is caught and shown in a message
                                // box with its text.
                                new ReparaturDruck(SelectedReparatur).StartPrint();
                            }
                            catch (Exception exc)
                            {
                                MetroMessageBox.Show(App.FindString("reparaturKannNichtGepeichertWerden", exc.Message), App.FindString("fehler"));
                            }
                        });
                return _ReparaturDrucken;
            }
        }

        public ObservableCollection<de.BrileTia.Infoman.KassenDB.WPF.Reparatur> Reparaturen
        {
            get
            {
                // Loading happens only once the repair database is initialized. ReparaturenLaden
                // first stores an empty collection, so this getter returns that empty list until
                // the loaded list is set through the setter.
                if (_Reparaturen == null)
                    if (ReparaturDBA.DatabaseIsInitialized())
                        ReparaturenLaden();
                return _Reparaturen;
            }
            set
            {
                _Reparaturen = value;
                // Clearing the filtered list raises its notification, so the bound view reads
                // ReparaturenFiltered again and a new filter run starts against the new list.
                ReparaturenFiltered = null;

                RaisePropertyChanged("Reparaturen");
            }
        }

        public ObservableCollection<de.BrileTia.Infoman.KassenDB.WPF.Reparatur> ReparaturenFiltered
        {
            get
            {
                // Reading Reparaturen here can itself start the load. Filtering waits until
                // Reparaturen is not null.
                if (_ReparaturenFiltered == null && Reparaturen != null)
                    FilterReperaturen();

                return _ReparaturenFiltered;
            }
            set
            {
                _ReparaturenFiltered = value;
                RaisePropertyChanged("ReparaturenFiltered");
            }
        }

        public string ReparaturenSerachText
        {
            get
            {
                return _ReparaturenSerachText;
            }
            set
            {
                _ReparaturenSerachText = value;
                // Each keystroke clears the filtered list. The next read starts a new filter run
                // and cancels any run still going.
                ReparaturenFiltered = null;
                RaisePropertyChanged("ReparaturenSerachText");
            }
        }

        public ICommand ReparaturEntgueltigLoeschen
        {
            get
            {
                if (_ReparaturEntgueltigLoeschen == null)
                    _ReparaturEntgueltigLoeschen = new RelayICommand

                        (
                        p => SelectedReparatur != null,
                        p =>
                        {
                            // Any answer other than Yes leaves everything unchanged.
                            if (MetroMessageBox.Show(App.FindString("reparaturEntgueltigLoeschenFrage"), App.FindString("loeschenFragezeichen"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                return;
                            try
                            {
                                // The local database is deleted first. The row leaves the list
                                // only if Delete returns true; false is turned into an exception
                                // so the error box reports it.
                                // The number is kept: refreshing the list below clears the selection.
                                int reparaturnummer = SelectedReparatur.Reparaturnummer;
                                if (ReparaturDBA.Delete(reparaturnummer))
                                {
                                    Reparaturen.Remove(SelectedReparatur);
                                    ReparaturenFiltered = null;
                                }
                                else
                                    throw new InfomanException("");

                                // Only a till with global data enabled (GlobaleDatenAktiv and
                                // IstOnline, as judged by IsGlobaleDataEnabled) also deletes the
                                // repair in the global data store, using a number from
                                // GetGlobalDataNextNumber. A false result there is reported the
                                // same way, after the local delete has already happened.
                                if (App.StartParameter.IstKasse)
                                    if (GlobalDataDba.IsGlobaleDataEnabled(App.StartParameter.InitConfig.KassenDBInfo.GlobaleDatenAktiv, App.StartParameter.InitConfig.KassenDBInfo.IstOnline))
                                        if (!GlobalDataDba.DeleteReparatur(reparaturnummer, App.StartParameter.GetGlobalDataNextNumber()))
                                            throw new InfomanException(App.FindString("globaleDatenNichtGespeichert"));
                            }
                            catch (Exception exc)
                            {
                                MetroMessageBox.Show(App.FindString("reparaturKannNichtGeloeschtWerden", exc.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                            }
                        });
                return _ReparaturEntgueltigLoeschen;
            }
        }

        /// <summary>
        /// Gibt zurück Reparatur ausgewählt ist.
        /// </summary>
        public bool ReparaturIsSelected
        {
            get
            {
                return SelectedReparatur != null;
            }
        }


        public ICommand ReparaturListeDrucken
        {
            get
            {
                if (_ReparaturListeDrucken == null)
                    _ReparaturListeDrucken = new RelayICommand
                        (
                        p =>
                        {
                            try
                            {
                                // A List copy of the currently filtered rows is printed, so the
                                // printout follows the search and branch filter on screen.
                                new ReparaturListeDruck(new List<de.BrileTia.Infoman.KassenDB.WPF.Reparatur>(ReparaturenFiltered)).StartPrint();
                            }
                            catch (Exception exc)
                            {
                                MetroMessageBox.Show(App.FindString("reparaturlisteKannNichtGedrucktWerden", exc.Message), App.FindString("fehler"));
                            }
                        });
                return _ReparaturListeDrucken;
            }
        }

        public ICommand ReparaturLoeschenWiederherstellen
        {
            get
            {
                // The parameter selects the direction: p == true archives (sets
                // ReparaturAufgeloesst), anything else restores. So p true with a non-archived
                // selection enables the command, and p null with an archived selection enables it
                // too.
                if (_ReparaturLoeschenWiederherstellen == null)
                    _ReparaturLoeschenWiederherstellen = new RelayICommand

                        (
                        p => (p as bool? != true && SelectedReparatur != null && SelectedReparatur.ReparaturAufgeloesst) || (p as bool? == true) && SelectedReparatur != null && !SelectedReparatur.ReparaturAufgeloesst
                        ,



                        p =>
                        {
                            // The previous flag is kept so the row can be put back if saving
                            // fails.
                            var tmpStatus = SelectedReparatur.ReparaturAufgeloesst;
                            // The flag is set on the row before writing, because WriteExisting and
                            // the global update both take their data from GetGenericBaseObject of
                            // this row.
                            SelectedReparatur.ReparaturAufgeloesst = p as bool? == true;

                            try
                            {
                                if (!ReparaturDBA.WriteExisting(SelectedReparatur.Reparaturnummer, SelectedReparatur.GetGenericBaseObject()))
                                    throw new InfomanException(App.FindString("fehler"));

                                // A till with global data enabled also pushes the changed repair
                                // to the global store. A false result from either write becomes an
                                // exception.
                                if (App.StartParameter.IstKasse)
                                    if (GlobalDataDba.IsGlobaleDataEnabled(App.StartParameter.InitConfig.KassenDBInfo.GlobaleDatenAktiv, App.StartParameter.InitConfig.KassenDBInfo.IstOnline))
                                        if (!GlobalDataDba.AddOrChangeReparatur(SelectedReparatur.GetGenericBaseObject(), false, App.StartParameter.GetGlobalDataNextNumber()))
                                            throw new InfomanException(App.FindString("globaleDatenNichtGespeichert"));
                            }
                            catch (Exception exc)
                            {
                                // On any failure the row's flag returns to its earlier value
                                // before the error is shown.
                                SelectedReparatur.ReparaturAufgeloesst = tmpStatus;
                                MetroMessageBox.Show(App.FindString("reparaturKannNichtGepeichertWerden", exc.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                            }
                        });
                return _ReparaturLoeschenWiederherstellen;
            }
        }
        public ICommand ReparaturNeu
        {
            get
            {
                if (_ReparaturNeu == null)
                    _ReparaturNeu = new RelayICommand

                        (
                        p =>
                        {
                            // The dialog starts without a repair. Reparatur.HasValue after closing
                            // is the sign that one was created.
                            var dia = new ReparaturAnlegenBearbeiten();
                            dia.ShowDialog();
                            if (dia.Reparatur.HasValue)
                            {
                                // The new repair is wrapped into a row. Clearing the filtered list
                                // lets it appear there if it matches the current search.
                                Reparaturen.Add(new de.BrileTia.Infoman.KassenDB.WPF.Reparatur(dia.Reparatur.Value));
                                ReparaturenFiltered = null;
                            }

                        });
                return _ReparaturNeu;
            }
        }

        /// <summary>
        /// Gibt den Statuswandler zurück der Infomans Status hin und her kovertiert für den Converter in der xaml.
        /// </summary>
        public StatusToStringConvter RepStatusToStringConverter
        {
            get
            {
                // Both converters are cached because ReparaturMatchesFilter calls them for every
                // type and status value it checks.
                if (_RepStatusToStringConverter == null)
                    _RepStatusToStringConverter = new StatusToStringConvter();
                return _RepStatusToStringConverter;
            }
        }
        /// <summary>
        /// Gibt den Status Wandler zurück der Infomans Typen hin und her kovertiert für den Converter in der xaml.
        /// </summary>
        public ReparaturTypeToStringConverter RepTypeToStringConverter
        {
            get
            {
                if (_RepTypeToStringConverter == null)
                    _RepTypeToStringConverter = new ReparaturTypeToStringConverter();
                return _RepTypeToStringConverter;
            }
        }
        private int _SelectedFilialID = 0;
        public int SelectedFilialID
        {
            get
            {
                // While no positive branch is stored, the getter takes the configured FilialID and
                // keeps it. For example, with 0 stored and a configured FilialID of 3, it returns
                // 3. Picking the leading 0 entry therefore falls back to the configured branch
                // when one is set. If StartParameter or InitConfig is null, the comparison is
                // false and 0 is returned.
                if (_SelectedFilialID <= 0 && App.StartParameter?.InitConfig?.InfomanDBAInfo.FilialID > 0)
                    _SelectedFilialID = App.StartParameter.InitConfig.InfomanDBAInfo.FilialID;
                return _SelectedFilialID;
            }
            set
            {
                _SelectedFilialID = value;
                // Clearing Reparaturen also clears the filtered list. The next read reloads
                // repairs for the new branch.
                Reparaturen = null;
                RaisePropertyChanged(nameof(SelectedFilialID));
            }
        }
        /// <summary>
        /// Gibt die Reparatur in der Liste zurück die aktuell ausgewählt ist.
        /// </summary>
        public de.BrileTia.Infoman.KassenDB.WPF.Reparatur SelectedReparatur
        {
            get
            {
                return _SelectedReparatur;
            }
            set
            {
                // ReparaturIsSelected is derived from this property, so its notification is raised
                // as well.
                _SelectedReparatur = value;
                RaisePropertyChanged("SelectedReparatur");
                RaisePropertyChanged("ReparaturIsSelected");
            }
        }

        /// <summary>
        /// Set to false while InZahlungUebernehmen runs its task.
        /// </summary>
        private bool _UIEnabled = true;

        public bool UIEnabled
        {
            get
            {
                return _UIEnabled;
            }
            set
            {
                _UIEnabled = value;
                RaisePropertyChanged("UIEnabled");
            }
        }

        /// <summary>
        /// Gibt true zurück wenn das als Parameter übergebene Reparatur dem Filter enspricht.
        /// </summary>
        /// <param name="rep"></param>
        /// <returns></returns>
        public bool ReparaturMatchesFilter(de.BrileTia.Infoman.KassenDB.WPF.Reparatur rep)
        {
            // Each listed property is turned into text. Type and status go through the display
            // converters so the search matches what the user sees. Empty or whitespace texts never
            // match. FilterReperaturen only calls this when the search text is not blank.
            foreach (var prop in FilterProperiesList)
            {
                string tmpWert = null;
                if (prop.PropertyType == typeof(REPARATURTYP))
                    tmpWert = RepTypeToStringConverter.Convert(prop.GetValue(rep), null, null, null)?.ToString();
                else if (prop.PropertyType == typeof(REPARATUR_STATUS))
                    tmpWert = RepStatusToStringConverter.Convert(prop.GetValue(rep), null, null, null)?.ToString();
                else
                    tmpWert = prop.GetValue(rep)?.ToString();

                // This is a case-insensitive substring test. For example, the search "ab" matches
                // a Zusatztext of "Abholung".
                if (!string.IsNullOrWhiteSpace(tmpWert) && !(tmpWert.IndexOf(_ReparaturenSerachText, StringComparison.OrdinalIgnoreCase) < 0))
                    return true;
            }

            // None of the listed properties contains the search text.
            return false;
        }


        /// <summary>
        /// Legt eine Lieferreklanummer auf einer Filiale an und übergibt die aktuelle ausgewählte Reparatur an den Dialog des Lieferantenreklmanagers
        /// </summary>
        private void AnLieferReklamationUebergeben()
        {

            // Cancelling the selection returns before anything is written. The chosen entry's
            // Nummer is later stored as angenommen_von_mitarbeiter.
            var Dia = new MerkmalAuswahlComboBox(MERKMALTYPE.MMT_LIEFERANTEN_REKA_ANNAHME_STELLSUNG, true);
            if (Dia.ShowDialog() != true) return;
            try
            {

                int FilialId;
                // The branch comes from LieferReklaFiliale when it is non-zero, otherwise from
                // GetFilialeFromId.
                if (SelectedReparatur.LieferReklaFiliale != 0)
                    FilialId = SelectedReparatur.LieferReklaFiliale;
                else
                    FilialId = SelectedReparatur.GetFilialeFromId();

                LIEFREKLA Lrekla = new LIEFREKLA();
                string globString;
                // This returns guid, used for the link and back-reference below, and globString,
                // which SchreibeLieferantenReklamation needs to write the new complaint.
                int guid = LiefReklaDBA.NeueLieferantenReklamation(FilialId, SelectedReparatur.LieferReklaKasse, out globString, true);
                Lrekla.lStatus = LIEFREKLA_STATUS.LS_ERFASST;
                // The branch and employee numbers are stored as short in the complaint record.
                Lrekla.angenommen_in_filiale = (short)FilialId;
                Lrekla.angenommen_von_mitarbeiter = (short)Dia.SelectedMerkmal.Nummer;
                Lrekla.angenommen_zeitpunkt = Datum.Now;
                Lrekla.ReparaturEintragen(SelectedReparatur.GetGenericBaseObject());

                // Each later step depends on the one before. The repair is only marked
                // REP_ST_BEAUFTRAGT and saved after the complaint is written. The repair number is
                // only set on the complaint, and the edit window only opened, after PutReklaLink
                // succeeds.
                if (LiefReklaDBA.SchreibeLieferantenReklamation(globString, Lrekla))
                {
                    SelectedReparatur.ReparaturStatus = REPARATUR_STATUS.REP_ST_BEAUFTRAGT;

                    if (!ReparaturDBA.WriteExisting(SelectedReparatur.Reparaturnummer, SelectedReparatur.GetGenericBaseObject()))
                        throw new InfomanException(App.FindString("fehler"));



                    if (ReparaturDBA.PutReklaLink(SelectedReparatur.Reparaturnummer, FilialId, SelectedReparatur.LieferReklaKasse, guid))
                    {
                        LiefReklaDBA.SetKassenreparaturnummer(SelectedReparatur.Reparaturnummer, FilialId, SelectedReparatur.Reparaturnummer, guid);
                        // Reloaded, so the rows carry the link that PutReklaLink wrote to the file.
                        Reparaturen = null;
                        // Dispatcher.Invoke creates and shows the window on the UI thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            new LieferantenreklamationBearbeiten().Show();

                        });

                    }
                }

            }
            catch (Exception exc)
            {
                // Every failure in the hand-over ends in this one message, with the exception
                // text.
                MetroMessageBox.Show(App.FindString("fehlerBeiUebergabeAnLieferantenRekla", exc.Message), App.FindString("error"), MetroMessageBoxButton.OK);
            }
        }


        /// <summary>
        /// Gefilterte Liste Filtert die Reparaturen und lädt sie in die Variable "_ReparaturenFiltered"
        /// </summary>
        private void FilterReperaturen()
        {
            // The field is set directly, without notification, so reads during the run get this
            // empty list instead of starting further runs.
            _ReparaturenFiltered = new ObservableCollection<Reparatur>();
            // Cancelling the previous run keeps an older, slower run from overwriting a newer
            // result.
            if (filterReparaturenCancelToken != null)
                filterReparaturenCancelToken.Cancel();
            filterReparaturenCancelToken = new CancellationTokenSource();
            // The token passed to StartNew also keeps a run from starting at all if it is
            // cancelled before it is scheduled.
            Task.Factory.StartNew(() =>

            {

                var Token = filterReparaturenCancelToken.Token;
                var ReparaturenNeu = new ObservableCollection<Reparatur>();
                foreach (var rep in _Reparaturen)
                {
                    // A blank search keeps every repair.
                    if (string.IsNullOrWhiteSpace(_ReparaturenSerachText) || ReparaturMatchesFilter(rep))
                        ReparaturenNeu.Add(rep);

                    // The token is checked after each element, so a newer run stops this one
                    // quickly.
                    if (Token.IsCancellationRequested)
                    {
                        break;
                    }
                }
                // Only a run that was not cancelled publishes its result, through the setter so
                // the view is notified.
                if (!Token.IsCancellationRequested)
                    ReparaturenFiltered = ReparaturenNeu;
            }, filterReparaturenCancelToken.Token);
        }



        /// <summary>
        /// Wenn eine Kasse das Gerät in bezahlen nimmt.
        /// </summary>
        private void InZahlungUebernehmen()
        {

            // The UI is disabled while the task runs and enabled again at its end, also after an
            // exception is caught.
            UIEnabled = false;
            new Task(() =>
            {
                try
                {
                    MessageBox.Show("TODO");
                    Application.Current.Shutdown();
                }
                catch (Exception exc)
                {
                    MetroMessageBox.Show(App.FindString("fehlerBeimUebergebeAnAnzahlung", exc.Message), App.FindString("fehler"), MessageBoxButton.OK);
                }

                UIEnabled = true;
            }).Start();
        }
        private void ReparaturenLaden()
        {
            // An empty collection is stored at once so the Reparaturen getter does not start a
            // second load while this one runs.
            _Reparaturen = new ObservableCollection<de.BrileTia.Infoman.KassenDB.WPF.Reparatur>();
            new Task(() =>
            {
                try
                {

                    var reps = new List<de.BrileTia.Infoman.KassenDB.WPF.Reparatur>();
                    // FindFirst yields a search handle and the first id. The loop runs while the
                    // handle is non-zero and the id is not blank, and FindNext moves to the next
                    // id through the ref argument.
                    var handle = ReparaturDBA.FindFirst(out string tmpgid);
                    try
                    {
                        while (handle != IntPtr.Zero && !string.IsNullOrWhiteSpace(tmpgid))
                        {
                            // Each record is opened, read and closed. The inner finally closes it
                            // even when reading throws.
                            var handle2 = ReparaturDBA.Open(tmpgid);
                            try
                            {
                                var struc = ReparaturDBA.ReadREPARATUR(handle2);


                                // A branch of 0 or less keeps every record. Otherwise a record
                                // stays if either its supplier-complaint branch or its origin
                                // branch equals the selected one. For example, with branch 2, a
                                // record with lUrsprungsFiliale 2 and iLieferReklaFiliale 5 is
                                // kept.
                                if (SelectedFilialID <= 0 || ((struc.iLieferReklaFiliale == SelectedFilialID || struc.lUrsprungsFiliale == SelectedFilialID) && SelectedFilialID > 0))
                                    reps.Add(new de.BrileTia.Infoman.KassenDB.WPF.Reparatur(struc));

                            }
                            finally
                            {
                                ReparaturDBA.Close(handle2);
                            }
                            ReparaturDBA.FindNext(handle, ref tmpgid);
                        }
                    }
                    finally
                    {
                        // The search handle is always closed, also after an exception in the loop.
                        ReparaturDBA.FindClose(handle);
                    }

                    // Setting through the property clears the filtered list and notifies the view,
                    // which starts filtering.
                    Reparaturen = new ObservableCollection<Reparatur>(reps);
                }

                catch (Exception exc)
                {
                    // Any load error is shown with its text, and the list stays empty.
                    MessageBox.Show(App.FindString("dieReparaturenKoennenNichtGeladenWerden", exc.Message), App.FindString("fehler"), MessageBoxButton.OK, MessageBoxImage.Hand);
                }

            }).Start();
        }
    }

    /// <summary>
    /// A DependencyObject, so Anzeigename and ButtonName can be bound and animated by WPF. Wert is
    /// a plain field-backed property with no change notification.
    /// </summary>
    public class Rueckrufinfo : DependencyObject
    {
        public static readonly DependencyProperty AnzeigenameProperty = DependencyProperty.Register("Anzeigename", typeof(string), typeof(Rueckrufinfo));

        /// <summary>
        /// This is registered under the name ButtonName with type object. The ButtonName wrapper
        /// reads and writes through it and casts the value to string.
        /// </summary>
        public static readonly DependencyProperty ButtonContentPropery = DependencyProperty.Register("ButtonName", typeof(object), typeof(Rueckrufinfo));
        private REPARATUR_RUECKINFO _Wert;

        public string Anzeigename
        {
            get { return (string)GetValue(AnzeigenameProperty); }
            set { SetValue(AnzeigenameProperty, value); }
        }

        public string ButtonName
        {
            get { return (string)GetValue(ButtonContentPropery); }
            set { SetValue(ButtonContentPropery, value); }
        }

        public REPARATUR_RUECKINFO Wert
        {
            get { return _Wert; }
            set { _Wert = value; }
        }
    }
}
