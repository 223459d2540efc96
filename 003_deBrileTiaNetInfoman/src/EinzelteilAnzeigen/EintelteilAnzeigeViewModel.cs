/*
 * Shows one part record from the part database in a WPF view and lets the user browse, print and
 * save it. Reading Used for the first time starts a background scan of the whole database. The
 * scan marks which records are in use and sets the first and last used numbers. It then selects a
 * starting number and sets UsedLoaded. Choosing a number through the input text, the search dialog
 * or the chain commands clears SelectedEinzelteil. Its getter then starts LadeEinzelteil, which
 * loads the record and its serial, EAN, quantity and key data on a worker task and publishes the
 * result through property notifications.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.NetInfoman.EinzelteilSuchen;
using de.BrileTia.Registrierung;
using de.BrileTia.UI.Dialogs;
using de.BrileTia.UI.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.EinzelteilAnzeigen
{
    public class EintelteilAnzeigeViewModel : NotifyBase
    {
        private string _EANCodierung;
        private EANTeil _EANTeil;
        private DatenbankBase<EINZELTEIL, DBAHEADER> _ETDatenbank;
        /// <summary>
        /// The first and last used part numbers bound the numbers SelectedEinzelteilNummer accepts;
        /// both are filled in by the scan started from Used.
        /// </summary>
        private int _FirstUsedEinzelteil;
        private string _Hauptwaehrung;
        private string _IdentnummernEingabe;
        private RelayICommand _IdentNummernSuche;
        private int _LastUsedEinzelteil;
        private Mengenware _Mengenware;
        private RelayICommand<EinzelteilChainCommand?> _NavigateChainCommand;
        private RelayICommand _PrintCommand;
        private RelayICommand _SaveCommand;
        private Schluessel _Schluessel;
        private Einzelteil _SelectedEinzelteil;
        private int _SelectedEinzelteilNummer;
        private Seriennummer _Seriennummer;
        /// <summary>
        /// These nullable flags cache values read from the ini file; null means the value has not
        /// been read yet, so each one is read once per instance.
        /// </summary>
        private bool? _ShopInfo;
        /// <summary>
        /// Belongs to the most recent LadeEinzelteil call; an earlier load is cancelled through it
        /// so that it does not publish its result.
        /// </summary>
        private CancellationTokenSource cancelTokenSource;
        private bool _EnableIdentNummernEdit = true;

        private List<bool> _Used;
        private bool _UsedLoaded;
        private bool? _UseKundennummern;
        private bool? _UseVerleihsystem;
        private bool _ShowEKValues = true;
        private bool _ShowSVKValues = true;

        public string EANCodierung
        {
            get
            {
                // Built once and cached: the supplier number is padded to 7 digits and the article
                // number to 5, giving 12 digits before EANVervollstaendigen. For example, supplier
                // 4012 and article 37 give "0004012" + "00037" = "000401200037".
                if (_EANCodierung == null && EANTeil != null)
                {
                    _EANCodierung = EANTeil.EANLieferant.ToString().PadLeft(7, '0') + EANTeil.EANArtikel.ToString().PadLeft(5, '0');
                    _EANCodierung = EANData.EANVervollstaendigen(_EANCodierung);
                }
                return _EANCodierung;
            }
            private set
            {
                _EANCodierung = value;
                RaisePropertyChanged(nameof(EANCodierung));
            }
        }

        public EANTeil EANTeil
        {
            get => _EANTeil;
            // Setting EANCodierung to null clears the cached code and raises its change
            // notification, so the next read rebuilds it from the new EANTeil.
            internal set { _EANTeil = value; EANCodierung = null; RaisePropertyChanged(nameof(EANTeil)); }
        }

        public bool EnableIdentNummernEdit
        {
            get => _EnableIdentNummernEdit;
            set { _EnableIdentNummernEdit = value; RaisePropertyChanged(nameof(EnableIdentNummernEdit)); }
        }

        public DatenbankBase<EINZELTEIL, DBAHEADER> ETDatenbank
        {
            get
            {
                // Uses the DB manager's part database when there is one, and otherwise opens the
                // file named in the start configuration. If neither exists the result stays null,
                // and Used then starts no scan.
                if (_ETDatenbank == null)
                {
                    if (DBManagerBase.Current.EinzelteilDB != null)
                        _ETDatenbank = DBManagerBase.Current.EinzelteilDB;
                    else if (App.StartParameter?.InitConfig?.InfomanDBAInfo?.Einzelteiledba?.FileName != null)
                        _ETDatenbank = new FileDatenbank<EINZELTEIL, DBAHEADER>(App.StartParameter.InitConfig.InfomanDBAInfo.Einzelteiledba.FileName, null, true, null, true);
                }

                return _ETDatenbank;
            }
        }

        public double? FilialpreisEK
        {
            get
            {
                if (SelectedEinzelteil != null)
                {
                    // Waehrungsfaktor is a percentage, and zero means no conversion. For example,
                    // a factor of 150 turns an EK of 10 into 10 * 1.5 = 15.
                    if (App.StartParameter.Filialwerte.Waehrungsfaktor != 0)
                        return SelectedEinzelteil.EK * (App.StartParameter.Filialwerte.Waehrungsfaktor / 100.0);
                    else
                        return SelectedEinzelteil.EK;
                }
                else
                    return null;
            }
        }

        public double? FilialpreisIVK
        {
            get
            {
                if (SelectedEinzelteil != null)
                {
                    // Unlike EK and SVK, this value is multiplied by the quantity. For example, an
                    // IstVK of 2.5, a Menge of 4 and a factor of 0 give 10.
                    if (App.StartParameter.Filialwerte.Waehrungsfaktor != 0)
                        return SelectedEinzelteil.IstVK * (App.StartParameter.Filialwerte.Waehrungsfaktor / 100.0) * SelectedEinzelteil.Menge;
                    else
                        return SelectedEinzelteil.IstVK * SelectedEinzelteil.Menge;
                }
                else
                    return null;

            }
        }

        public double? FilialpreisSVK
        {
            get
            {
                if (SelectedEinzelteil != null)
                {
                    if (App.StartParameter.Filialwerte.Waehrungsfaktor != 0)
                        return SelectedEinzelteil.SollVK * (App.StartParameter.Filialwerte.Waehrungsfaktor / 100.0);
                    else
                        return SelectedEinzelteil.SollVK;
                }
                else
                    return null;
            }
        }

        public int FirstUsedEinzelteil
        {
            get => _FirstUsedEinzelteil;
            set { _FirstUsedEinzelteil = value; RaisePropertyChanged(nameof(FirstUsedEinzelteil)); }
        }

        public string Hauptwaehrung
        {
            get
            {
                // If the ini file has no main currency, the literal text "NULL" is cached, so this
                // property never returns null.
                if (_Hauptwaehrung == null)
                    _Hauptwaehrung = App.StartParameter.IniFile.ReadValue("BERECHNUNGEN", "hauptwaehrung") ?? "NULL";
                return _Hauptwaehrung;
            }
        }

        public string IdentnummernEingabe
        {
            get => _IdentnummernEingabe;
            set
            {
                _IdentnummernEingabe = value;
                // Editing is disabled while the lookup runs on a worker task. This also disables
                // the search command, whose CanExecute reads this flag. The finally block turns
                // editing back on even if the lookup throws.
                EnableIdentNummernEdit = false;
                RaisePropertyChanged(nameof(IdentnummernEingabe));

                Task.Run(
                    () =>
                    {
                        try
                        {
                            var res = CodeEingabe.GetIdentFromString(value, true);
                            // On a hit, the number setter rewrites this input text with the
                            // resolved number. On a miss, a message box is shown and the selection
                            // stays as it was.
                            if (res.IdentFound)
                                SelectedEinzelteilNummer = res.Ident.Value;
                            else
                                MetroMessageBox.Show(App.FindString("keinEintragFuerEingabegefunden"), App.FindString("nichtGefunden"),
                                    MetroMessageBoxButton.OK);
                        }
                        finally
                        {
                            EnableIdentNummernEdit = true;
                        }
                    }
                );
            }
        }

        public ICommand IdentNummernSuche
        {
            get
            {
                // The command is created on first access and then reused. Confirming the search
                // dialog selects the chosen part through the number setter, which triggers a
                // reload.
                return _IdentNummernSuche ?? (_IdentNummernSuche = new RelayICommand(p => EnableIdentNummernEdit, p =>
                {
                    var x = new EinzelteilSuche();
                    if (x.ShowDialog() == true)
                        SelectedEinzelteilNummer = x.SelectedItem.Nummer;
                }));
            }
        }

        public bool IstMengenWareUndEanCode
        {
            // With no part selected, both quantity flags report true.
            get => SelectedEinzelteil != null ? SelectedEinzelteil.IsMengenware && SelectedEinzelteil.IsEancoded : true;
        }

        public bool IstMengenWareUndKeinEanCode
        {
            get => SelectedEinzelteil != null ? SelectedEinzelteil.IsMengenware && !SelectedEinzelteil.IsEancoded : true;
        }

        public bool IstSeriennummernbetrieb
        {
            // The native engine has no relay DB for serial numbers; there SernumDBA tells.
            get => DBManagerBase.Current?.SeriennumDB != null || SernumDBA.DatabaseIsInitialized();
        }

        public int LastUsedEinzelteil
        {
            get => _LastUsedEinzelteil;
            set { _LastUsedEinzelteil = value; RaisePropertyChanged(nameof(LastUsedEinzelteil)); }
        }

        public Mengenware Mengenware
        {
            get => _Mengenware;
            internal set { _Mengenware = value; RaisePropertyChanged(nameof(Mengenware)); }
        }

        public ICommand NavigateChainCommand
        {
            get
            {
                // ResolveChainCommandParameterToEinzelteilNummer returns 0 when there is no
                // target. The command can run only when the target is non-zero and differs from
                // the current part, so it never reselects the part already shown.
                return _NavigateChainCommand ?? (_NavigateChainCommand = new RelayICommand<EinzelteilChainCommand?>(
                    p =>
                    {
                        var nr = ResolveChainCommandParameterToEinzelteilNummer(p);
                        return nr != 0 && nr != SelectedEinzelteilNummer;
                    },
                    p =>
                    {
                        var nr = ResolveChainCommandParameterToEinzelteilNummer(p);
                        SelectedEinzelteilNummer = nr;
                    }
                    )
                    );
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                return _PrintCommand ?? (_PrintCommand = new RelayICommand(p => SelectedEinzelteil != null,
                    p =>
                    {
                        try
                        {
                            // The print form is read as XAML text from the assembly's compiled
                            // resources under a fixed key.
                            using (Stream str = ResourceHelper.GetResourceStreams(Assembly.GetExecutingAssembly(), (rf, key) => rf == "NetInfoman.g.resources" && key == "einzelteilanzeigen/einzelteileprintform.xaml").FirstOrDefault())
                            {
                                var streamreader = new StreamReader(str);
                                var xaml = streamreader.ReadToEnd();
                                // The form is a loose XAML page bound to the part's print info, printed as a visual.
                                var form = (FrameworkElement)System.Windows.Markup.XamlReader.Parse(xaml);
                                form.DataContext = new PrintEinzelteilInfo(ShowEKValues, ShowSVKValues, SelectedEinzelteil, EANCodierung, IstMengenWareUndEanCode, IstMengenWareUndKeinEanCode, Schluessel, Mengenware, ShopInfo, Hauptwaehrung);
                                var printDialog = new System.Windows.Controls.PrintDialog();
                                if (printDialog.ShowDialog() == true)
                                {
                                    // Measure and Arrange give the visual its size on the
                                    // printer's printable area before PrintVisual renders it. The
                                    // print job name carries the current part number.
                                    form.Measure(new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight));
                                    form.Arrange(new Rect(form.DesiredSize));
                                    printDialog.PrintVisual(form, "NetInfoman ET " + SelectedEinzelteilNummer);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MetroMessageBox.Show(App.FindString("fehlerBeimDruck", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                        }
                    }));
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return _SaveCommand ?? (_SaveCommand = new RelayICommand(p => SelectedEinzelteil != null,
                    p =>
                    {
                        EnableIdentNummernEdit = false;
                        try
                        {
                            // The stored record is read fresh while it is locked, and only
                            // modabschlag is copied over from the displayed part. All other fields
                            // keep their values from the database.
                            using (var dbhd = ETDatenbank.Open())
                            {
                                dbhd.LockEntry(SelectedEinzelteilNummer);
                                var et = dbhd.ReadRecord(SelectedEinzelteilNummer);
                                et.modabschlag = SelectedEinzelteil.GetGenericBaseObject().modabschlag;
                                dbhd.WriteRecord(SelectedEinzelteilNummer, et);
                                dbhd.UnlockEntry(SelectedEinzelteilNummer);
                            }
                            // The storage location lives in a separate store and is written only
                            // when it differs from the stored value. The finally block closes the
                            // store even if the read or write throws.
                            var handle = Teilezus.OpenDBA();
                            try
                            {
                                var oldvalue = Teilezus.Read(handle, SelectedEinzelteilNummer);
                                if (oldvalue.lagerort != SelectedEinzelteil.Zusatz.Lagerort)
                                {
                                    oldvalue.lagerort = SelectedEinzelteil.Zusatz.Lagerort;
                                    Teilezus.Write(handle, SelectedEinzelteilNummer, oldvalue);
                                }
                            }
                            finally
                            {
                                Teilezus.CloseDBA();
                            }
                        }
                        catch (Exception ex)
                        {
                            MetroMessageBox.Show(App.FindString("fehlerBeimSpeichern", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                        }
                        EnableIdentNummernEdit = true;
                    }));
            }
        }

        public Schluessel Schluessel
        {
            get => _Schluessel;
            internal set { _Schluessel = value; RaisePropertyChanged(nameof(Schluessel)); }
        }

        public int? SelectAfterLoad { get; internal set; }

        public Einzelteil SelectedEinzelteil
        {
            get
            {
                // Reading this property triggers loading. Loading waits until the used-range scan
                // is done, and after that runs whenever the field has been cleared.
                if (_SelectedEinzelteil == null)
                {
                    if (UsedLoaded)
                        LadeEinzelteil();
                }
                return _SelectedEinzelteil;
            }
            set
            {
                _SelectedEinzelteil = value;
                // The price and quantity flag properties are computed from the selected part, so
                // their change notifications are raised together with its own.
                RaisePropertyChanged(nameof(IstMengenWareUndEanCode));
                RaisePropertyChanged(nameof(IstMengenWareUndKeinEanCode));
                RaisePropertyChanged(nameof(FilialpreisEK));
                RaisePropertyChanged(nameof(FilialpreisSVK));
                RaisePropertyChanged(nameof(FilialpreisIVK));
                RaisePropertyChanged(nameof(SelectedEinzelteil));
            }
        }

        public int SelectedEinzelteilNummer
        {
            get => _SelectedEinzelteilNummer;
            set
            {
                // Numbers outside the used range leave the selection unchanged. The change
                // notification and the input text below still use the value that was passed in.
                if (value >= FirstUsedEinzelteil && value <= LastUsedEinzelteil)
                {
                    _SelectedEinzelteilNummer = value;
                    SelectedEinzelteil = null;
                }

                RaisePropertyChanged(nameof(SelectedEinzelteilNummer));
                // The backing field is written directly instead of through IdentnummernEingabe,
                // because that setter would start another lookup for the same number.
                _IdentnummernEingabe = value.ToString();
                RaisePropertyChanged(nameof(IdentnummernEingabe));
            }
        }

        public Seriennummer Seriennummer
        {
            get => _Seriennummer;
            internal set { _Seriennummer = value; RaisePropertyChanged(nameof(Seriennummer)); }
        }

        public bool ShopInfo
        {
            get
            {
                if (_ShopInfo == null)
                {
                    // In the designer the flag is fixed to true, so the designer can work without
                    // the start parameters and ini file.
                    if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                        _ShopInfo = true;
                    else
                        _ShopInfo = App.StartParameter.IniFile.ReadValue("BERECHNUNGEN", "shopinfo") == "1";
                }
                return _ShopInfo.Value;
            }
        }

        public bool ShowEKValues
        {
            get => _ShowEKValues;
            set { _ShowEKValues = value; RaisePropertyChanged(nameof(ShowEKValues)); }
        }

        public bool ShowSVKValues
        {
            get => _ShowSVKValues;
            set { _ShowSVKValues = value; RaisePropertyChanged(nameof(ShowSVKValues)); }
        }

        public List<bool> Used
        {
            get
            {
                // The field is set to an empty list before the task starts, so later reads return
                // it and do not start a second scan. The task then reads every record and records
                // for each one whether it is in use.
                if (_Used == null && ETDatenbank != null)
                {
                    _Used = new List<bool>();
                    Task.Run(
                        () =>
                        {
                            int last = 0;
                            int first = -1;
                            try
                            {
                                var ret = new List<bool>();
                                ETDatenbank.ReadComplete((i, et) =>
                                {
                                    // first keeps the index of the first used record, and last is
                                    // updated on every used record, so it ends as the index of the
                                    // last one.
                                    var islg = EinzelteileDBA.Einzelteil_ist_benutzt(ref et);
                                    ret.Add(islg);
                                    if (islg)
                                    {
                                        last = i;
                                        if (first == -1) first = i;
                                    }

                                    return true;
                                });
                                // Stores the cut-down list through the property setter so that the
                                // view is notified.
                                Used = ret.SubList(first - 1, last - 1);
                            }
                            catch (Exception ex)
                            {
                                MetroMessageBox.Show(App.FindString("fehlerBeimLesenDerEinzelteile", ex.Message), App.FindString("fehler"),
                                    MetroMessageBoxButton.OK);
                                // If the scan fails, the selectable range falls back to 1 through
                                // MaxSize - 1 of the database, so browsing still works.
                                first = 1;
                                last = ETDatenbank.MaxSize - 1;
                            }

                            // LastUsedEinzelteil is set before the selection so that the range
                            // check in SelectedEinzelteilNummer accepts the starting number.
                            // FirstUsedEinzelteil is assigned only after that. UsedLoaded comes
                            // last, so the first selected part is loaded only once the range is in
                            // place.
                            LastUsedEinzelteil = last;
                            if (!SelectAfterLoad.HasValue)
                                SelectedEinzelteilNummer = last;
                            else
                                SelectedEinzelteilNummer = SelectAfterLoad.Value;
                            FirstUsedEinzelteil = first;
                            UsedLoaded = true;
                        });
                }

                return _Used;
            }
            set { _Used = value; RaisePropertyChanged(nameof(Used)); }
        }

        public bool UsedLoaded
        {
            get => _UsedLoaded;
            set { _UsedLoaded = value; RaisePropertyChanged(nameof(UsedLoaded)); }
        }

        public bool UseKundennummern
        {
            get
            {
                if (_UseKundennummern == null)
                {
                    if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                        _UseKundennummern = true;
                    else
                    {
                        // A cash-register start reads the customer-number switch from a different
                        // ini section and key than other starts do.
                        if (App.StartParameter.IstKasse)
                            _UseKundennummern = App.StartParameter.IniFile.ReadValue("Workparms", "MitKunden") == "1";
                        else
                            _UseKundennummern = App.StartParameter.IniFile.ReadValue("BERECHNUNGEN", "kundennummern") == "1";
                    }
                }
                return _UseKundennummern.Value;
            }
        }

        public bool UseVerleihsystem
        {
            get
            {
                if (_UseVerleihsystem == null)
                {
                    if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                        _UseVerleihsystem = true;
                    else
                        _UseVerleihsystem = App.StartParameter.IniFile.ReadValue("BERECHNUNGEN", "verleihsystem") == "1";
                }
                return _UseVerleihsystem.Value;
            }
        }

        private void LadeEinzelteil()
        {
            // An empty placeholder is stored at once, so that further reads of SelectedEinzelteil
            // while this load runs do not start more loads.
            _SelectedEinzelteil = new Einzelteil();
            if (cancelTokenSource != null)
                cancelTokenSource.Cancel();
            cancelTokenSource = new CancellationTokenSource();
            Task.Run(() =>
            {
                CancellationToken cancelToken = cancelTokenSource.Token;
                try
                {
                    var raw = ETDatenbank.ReadRecord(SelectedEinzelteilNummer);
                    var et = new Einzelteil(raw, SelectedEinzelteilNummer);
                    if (et.IsBenutzt)
                    {
                        // The nested data is loaded only for records that are in use, with caching
                        // enabled.
                        EinzelteilNestedDataLoader.UseFromCurrentDBManager(l => l.LoadDate(et), new CacheOptions()
                        {
                            IsEnabled = true
                        }, true);
                        // Serial-number data and EAN data are mutually exclusive here: when serial
                        // numbers are in use, no EAN part is loaded, even for an EAN-coded part.
                        if (IstSeriennummernbetrieb)
                        {
                            // A part without a serial number has no entry and is shown without one.
                            try { Seriennummer = new Seriennummer(SernumDBA.LeseSeriennummer(et.Nummer), et.Nummer); }
                            catch (Infoman.ReadRecordException) { Seriennummer = null; }
                        }
                        else if (et.IsEancoded)
                            EANTeil = new EANTeil(EANTeileDBA.LeseEANTeil(et.Nummer), et.Nummer);
                        if (et.IsMengenware)
                        {
                            if (et.MengenwarenNummer > 0)
                            {
                                // Quantity data and its key are read only when a quantity number
                                // is set; the key is looked up by the quantity value cast to int.
                                Mengenware = new Mengenware(Mengendb.LeseID(et.MengenwarenNummer), et.MengenwarenNummer);
                                Schluessel = new Schluessel(SchluDBA.LeseSchluessel((int) et.Mengenangabe), (int) et.Mengenangabe);
                            }
                        }
                    }
                    // If a newer load has cancelled this one, its part is dropped, so only the
                    // newest load replaces the placeholder. InvalidateRequerySuggested makes the
                    // commands re-check their CanExecute, which depends on the selected part.
                    if (!cancelToken.IsCancellationRequested)
                    {
                        SelectedEinzelteil = et;
                        CommandManager.InvalidateRequerySuggested();
                    }
                }
                catch (Exception ex)
                {
                    MetroMessageBox.Show(App.FindString("fehlerBeimLaden", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                }
            }, cancelTokenSource.Token);
        }

        private int ResolveChainCommandParameterToEinzelteilNummer(EinzelteilChainCommand? p)
        {
            // A result of 0 means no target, and the navigation command treats it as disabled.
            if (SelectedEinzelteil == null || SelectedEinzelteil.Artikel == null || SelectedEinzelteil.Bezeichnung == null)
                return 0;
            // Any command value that carries the EAN flag resolves to 0 when no EAN part is
            // loaded. This check comes before the switch, so the EAN cases can read EANTeil
            // without a null check.
            if (p == null || (p.Value & EinzelteilChainCommand.EAN) == EinzelteilChainCommand.EAN && EANTeil == null)
                return 0;
            switch (p)
            {
                case EinzelteilChainCommand.ArtikelAnfang:
                    return SelectedEinzelteil.Artikel.Kettenanfang;
                case EinzelteilChainCommand.ArtikelEnde:
                    return SelectedEinzelteil.Artikel.Kettenende;
                case EinzelteilChainCommand.ArtikelLinks:
                    return SelectedEinzelteil.ArtikelVorgaenger;
                case EinzelteilChainCommand.ArtikelRechts:
                    return SelectedEinzelteil.ArtikelNachfolger;
                case EinzelteilChainCommand.BezeichnungAnfang:
                    return SelectedEinzelteil.Bezeichnung.NextOrAnfang;
                case EinzelteilChainCommand.BezeichnungEnde:
                    return SelectedEinzelteil.Bezeichnung.UsedOrEnde;
                case EinzelteilChainCommand.BezeichnungLinks:
                    return SelectedEinzelteil.BezeichnungVorgaenger;
                case EinzelteilChainCommand.BezeichnungRechts:
                    return SelectedEinzelteil.BezeichnungNachfolger;
                case EinzelteilChainCommand.EANLinks:
                    return EANTeil.Vorgaenger;
                case EinzelteilChainCommand.EANRechts:
                    return EANTeil.Nachfolger;
                // Any command value not listed above throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(p));
            }
        }
    }
}
