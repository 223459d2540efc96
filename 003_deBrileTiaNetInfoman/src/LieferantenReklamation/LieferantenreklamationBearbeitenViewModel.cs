/*
 * Holds the supplier claims editor's state and commands. Laden reads every claim, pairs each one
 * with its glob string in globs and puts the claims into LiefReklas. LiefReklasGefiltert derives
 * the visible list from LiefReklas, Suchtext and the stamp filters. Neu creates and writes a claim
 * and adds it to both globs and the list. Speichern writes the selected claim back through its
 * glob, so only claims registered in globs can be saved. The part view models get this instance,
 * and all of these members share the one selected claim.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
    /// <summary>
    /// View model of the supplier claim editor: the claims of the claims folder (LiefReklaDBA),
    /// filtered by text and by the acceptance and print stamps, the selected claim and its parts
    /// (customer, article, printouts, extra info). Filiale and Mitarbeiter are the branch and the
    /// employee who work on the claims; new claims, stamps and printouts carry them.
    /// </summary>
    public class LieferantenreklamationBearbeitenViewModel : NotifyBase
    {
        /// <summary>Glob string (file name) of each loaded claim, needed to write it back.</summary>
        private readonly Dictionary<LiefRekla, string> globs = new Dictionary<LiefRekla, string>();
        private ObservableCollection<LiefRekla> _LiefReklas;
        private LiefRekla _SelectedLiefRekla;
        private int _Filiale;
        private int _Mitarbeiter;
        private string _Suchtext;
        private IList<Merkmal> _MitarbeiterListe, _Lieferanten, _Warengruppen, _Filialen;
        private RelayICommand _Speichern, _Neu, _FilterZuruecksetzen, _Laden;

        public LieferantenreklamationBearbeitenViewModel()
        {
            // The branch comes from the start configuration and is 0 when any link of that chain
            // is null. Neu stays disabled while Filiale is 0.
            Filiale = App.StartParameter?.InitConfig?.InfomanDBAInfo?.FilialID ?? 0;
            Kunde = new LieferantenReklamationKunde(this);
            Artikel = new LieferantenReklamationArtikel(this);
            Druck = new LieferantenReklamationDruckViewModel(this);
            Zusatzinfo = new LieferantenReklamationZusatzinfoViewModel(this);
            // Each filter names, by nameof, the branch, employee and time properties of one stamp
            // on LiefRekla. The first stamp is acceptance and the others are printouts.
            Filter = new List<FilialeMitarbeiterDatumFilter>
            {
                new FilialeMitarbeiterDatumFilter(App.FindString("liresDruckAngenommenZeitpunkt"), nameof(LiefRekla.Annahmefiliale), nameof(LiefRekla.AngenommenVonMitarbeiter), nameof(LiefRekla.Annahmezeitpunkt)),
                new FilialeMitarbeiterDatumFilter(App.FindString("kundenerledigung"), nameof(LiefRekla.KundenerledigungDruckfiliale), nameof(LiefRekla.KundenerledigungGedrucktVonMitarbeiter), nameof(LiefRekla.KundenerledigungGedrucktZeitpunkt)),
                new FilialeMitarbeiterDatumFilter(App.FindString("kundengutschrift"), nameof(LiefRekla.KundenGutschriftGedrucktInFiliale), nameof(LiefRekla.KundenGutschriftGedrucktVonMitarbeiter), nameof(LiefRekla.KundengrutschiftGedrucktZeitpunkt)),
                new FilialeMitarbeiterDatumFilter(App.FindString("lieferantenreklamation"), nameof(LiefRekla.LieferantenreklamationGedrucktInFiliale), nameof(LiefRekla.LieferantenreklamationGedrucktVonMitarbeiter), nameof(LiefRekla.LieferantenreklamationGedrucktZeitpunkt)),
                new FilialeMitarbeiterDatumFilter(App.FindString("lieferantenrechnung"), nameof(LiefRekla.LieferantenrechnungGedrucktInFiliale), nameof(LiefRekla.LieferantenrechnungGedrucktVonMitarbeiter), nameof(LiefRekla.LieferantenrechnungGedrucktZeitpunkt)),
                new FilialeMitarbeiterDatumFilter(App.FindString("mahnung"), nameof(LiefRekla.MahnungGedrucktInFiliale), nameof(LiefRekla.MahnungGedrucktVonMitarbeiter), nameof(LiefRekla.MahnungGedrucktZeitpunkt)),
                new FilialeMitarbeiterDatumFilter(App.FindString("rmaAnforderung"), nameof(LiefRekla.RMAAnforderungGedrucktInFiliale), nameof(LiefRekla.RMAAnforderungGedrucktVonMitarbeiter), nameof(LiefRekla.RMAAnforderungGedrucktZeitpunkt)),
            };
            // LiefReklasGefiltert is computed on each read and nothing else tells bindings about
            // it, so a change to any filter raises it here.
            foreach (var filter in Filter)
                filter.PropertyChanged += (s, e) => RaisePropertyChanged(nameof(LiefReklasGefiltert));
            // Filter is built before this call because the LiefReklas setter raises
            // LiefReklasGefiltert, and that getter reads Filter.
            Laden.ExecuteIfEnabled();
        }

        public LieferantenReklamationKunde Kunde { get; private set; }

        public LieferantenReklamationArtikel Artikel { get; private set; }

        public LieferantenReklamationDruckViewModel Druck { get; private set; }

        public LieferantenReklamationZusatzinfoViewModel Zusatzinfo { get; private set; }

        /// <summary>One filter per stamp (acceptance and each printout): branch, employee, date range.</summary>
        public List<FilialeMitarbeiterDatumFilter> Filter { get; private set; }

        public int Filiale
        {
            get { return _Filiale; }
            set { _Filiale = value; RaisePropertyChanged(nameof(Filiale)); }
        }

        public int Mitarbeiter
        {
            get { return _Mitarbeiter; }
            set { _Mitarbeiter = value; RaisePropertyChanged(nameof(Mitarbeiter)); }
        }

        public ObservableCollection<LiefRekla> LiefReklas
        {
            get { return _LiefReklas; }
            private set
            {
                _LiefReklas = value;
                RaisePropertyChanged(nameof(LiefReklas));
                // The filtered list is derived from this collection, so replacing the collection
                // also announces the filtered list.
                RaisePropertyChanged(nameof(LiefReklasGefiltert));
            }
        }

        /// <summary>The claims that match the search text and every stamp filter.</summary>
        public IEnumerable<LiefRekla> LiefReklasGefiltert
        {
            get
            {
                // A claim passes when every stamp filter matches and, if there is a search text,
                // any listed field contains it ignoring case; null fields are skipped. Example:
                // Suchtext "ab1" matches ReklaNummer "XAB12". The result is a copied list (null
                // while LiefReklas is null), so adding a claim needs a new RaisePropertyChanged,
                // as Neu does.
                return LiefReklas?.Where(r => Filter.All(f => f.MatchesFilter(r)) &&
                    (string.IsNullOrWhiteSpace(Suchtext) ||
                     new[] { r.ReklaNummer, r.ZusatzReklanummer, r.RMACode, r.Kundenadresse, r.Bezeichnung, r.Artikel, r.Nummer.ToString(), r.Kassenreparaturnummer.ToString() }
                        .Any(t => t != null && t.IndexOf(Suchtext, StringComparison.OrdinalIgnoreCase) >= 0))).ToList();
            }
        }

        /// <summary>
        /// FilterZuruecksetzen finds this property by the attribute and sets it to the attribute's
        /// default. The setter then also refreshes the filtered list.
        /// </summary>
        [FilterResetThisProperty("")]
        public string Suchtext
        {
            get { return _Suchtext; }
            set { _Suchtext = value; RaisePropertyChanged(nameof(Suchtext)); RaisePropertyChanged(nameof(LiefReklasGefiltert)); }
        }

        public LiefRekla SelectedLiefRekla
        {
            get { return _SelectedLiefRekla; }
            set { _SelectedLiefRekla = value; RaisePropertyChanged(nameof(SelectedLiefRekla)); }
        }

        /// <summary>The employees (salespersons), with an empty entry 0 in front.</summary>
        public IList<Merkmal> MitarbeiterListe => _MitarbeiterListe ?? (_MitarbeiterListe = MerkmalListe(MERKMALTYPE.VERKAEUFER));

        public IList<Merkmal> Lieferanten => _Lieferanten ?? (_Lieferanten = MerkmalListe(MERKMALTYPE.LIEFERANT));

        public IList<Merkmal> Warengruppen => _Warengruppen ?? (_Warengruppen = MerkmalListe(MERKMALTYPE.WARENGRUPPE));

        public IList<Merkmal> Filialen => _Filialen ?? (_Filialen = MerkmalListe(MERKMALTYPE.FILIALE));

        /// <summary>
        /// Enum.GetValues returns a value once per name, so names that share a value would repeat.
        /// Distinct leaves each value once for the selection lists. The three arrays below work the
        /// same way.
        /// </summary>
        public Array Rueckrufarten => Enum.GetValues(typeof(de.BrileTia.Infoman.KassenDB.REPARATUR_RUECKINFO)).Cast<object>().Distinct().ToArray();

        public Array Kundenstatus => Enum.GetValues(typeof(LIEFREKLA_KUNDENSTATUS)).Cast<object>().Distinct().ToArray();

        public Array Lieferantenstatus => Enum.GetValues(typeof(LIEFREKLA_LIEFERANTSTATUS)).Cast<object>().Distinct().ToArray();

        public Array RMABitten => Enum.GetValues(typeof(LIEFREKLA_RMABITTE)).Cast<object>().Distinct().ToArray();

        /// <summary>Reads all claims of the claims folder.</summary>
        public ICommand Laden
        {
            get
            {
                return _Laden ?? (_Laden = new RelayICommand(p => LiefReklaDBA.DatabaseIsInitialized(), p =>
                {
                    try
                    {
                        // globs is rebuilt from scratch so that the claims of the replaced list no
                        // longer count as savable.
                        globs.Clear();
                        var liste = new ObservableCollection<LiefRekla>();
                        foreach (var eintrag in LiefReklaDBA.AlleLesen())
                        {
                            // Item1 of each entry is the glob string and Item2 is the stored
                            // record, whose lGuid becomes the claim's key.
                            var rekla = new LiefRekla(eintrag.Item2, eintrag.Item2.lGuid);
                            globs.Add(rekla, eintrag.Item1);
                            liste.Add(rekla);
                        }
                        // The new list replaces the old one in a single assignment, so bindings
                        // switch over once.
                        LiefReklas = liste;
                        // The newest claim (e.g. one just handed over from a repair) is shown first.
                        SelectedLiefRekla = liste.LastOrDefault();
                    }
                    catch (Exception ex)
                    {
                        MetroMessageBox.Show(App.FindString("fehlerBeimLaden", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                    }
                }));
            }
        }

        /// <summary>A new, empty claim in the working branch, accepted by the working employee.</summary>
        public ICommand Neu
        {
            get
            {
                return _Neu ?? (_Neu = new RelayICommand(p => LiefReklaDBA.DatabaseIsInitialized() && Filiale > 0 && Mitarbeiter > 0, p =>
                {
                    try
                    {
                        // The database reserves the claim in the working branch and returns its id
                        // and, through the out parameter, the glob it is stored under.
                        int guid = LiefReklaDBA.NeueLieferantenReklamation(Filiale, 0, out string glob, true);
                        // A new claim starts with status ANGELEGT, a quantity of 1 and the
                        // acceptance stamp of the working branch, employee and current time.
                        var rekla = new LiefRekla(new LIEFREKLA { lStatus = LIEFREKLA_STATUS.ANGELEGT }, guid)
                        {
                            Annahmefiliale = (short)Filiale,
                            AngenommenVonMitarbeiter = (short)Mitarbeiter,
                            Annahmezeitpunkt = DateTime.Now,
                            Menge = 1,
                        };
                        // If the first write fails, the exception skips the registration below, so
                        // the claim appears neither in globs nor in the list.
                        if (!LiefReklaDBA.SchreibeLieferantenReklamation(glob, rekla.GetGenericBaseObject()))
                            throw new InfomanException(App.FindString("eintragNichtGeschrieben"));
                        globs.Add(rekla, glob);
                        LiefReklas.Add(rekla);
                        // LiefReklasGefiltert is a copied list, and adding to LiefReklas does not
                        // refresh it, so it is announced here before the new claim is selected.
                        RaisePropertyChanged(nameof(LiefReklasGefiltert));
                        SelectedLiefRekla = rekla;
                    }
                    catch (Exception ex)
                    {
                        MetroMessageBox.Show(App.FindString("fehlerBeimErstellen", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                    }
                }));
            }
        }

        /// <summary>Writes the selected claim back to its file.</summary>
        public ICommand Speichern
        {
            get
            {
                // Only a claim read by Laden or created by Neu has a glob, and without one it
                // can't be written back.
                return _Speichern ?? (_Speichern = new RelayICommand(p => SelectedLiefRekla != null && globs.ContainsKey(SelectedLiefRekla), p =>
                {
                    try
                    {
                        // A false result from the write becomes an exception, so the error box
                        // shows the same way as for a thrown failure.
                        if (!LiefReklaDBA.SchreibeLieferantenReklamation(globs[SelectedLiefRekla], SelectedLiefRekla.GetGenericBaseObject()))
                            throw new InfomanException(App.FindString("eintragNichtGeschrieben"));
                    }
                    catch (Exception ex)
                    {
                        MetroMessageBox.Show(App.FindString("fehlerBeimSpeichern", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                    }
                }));
            }
        }

        /// <summary>Clears every stamp filter and sets the properties marked [FilterResetThisProperty] back.</summary>
        public ICommand FilterZuruecksetzen
        {
            get
            {
                return _FilterZuruecksetzen ?? (_FilterZuruecksetzen = new RelayICommand(p =>
                {
                    // Every stamp filter is cleared first. Each filter's change then raises
                    // LiefReklasGefiltert through the handlers added in the constructor.
                    foreach (var filter in Filter)
                        filter.Clear();
                    // Every public property carrying the attribute is reset through its setter, so
                    // its change notifications run as for user input. Here that is Suchtext.
                    foreach (var info in GetType().GetProperties().Where(i => i.IsDefined(typeof(FilterResetThisPropertyAttribute))))
                        info.SetValue(this, FilterResetThisPropertyAttribute.GetDefaultValue(info));
                }));
            }
        }

        private static IList<Merkmal> MerkmalListe(MERKMALTYPE typ)
        {
            // Entry 0 is a placeholder with the text for an empty choice, so a combo box can show
            // "none" for the number 0.
            var liste = new List<Merkmal> { new Merkmal(new MERKMAL { mmtext = App.FindString("comboboxLeer") }, 0) };
            // If the attribute database of this type is not initialized, the list holds only the
            // placeholder.
            if (Mmlib.DatabaseIsInitialized(typ))
                Mmlib.MitAllenMerkmalen(typ, (m, nr) =>
                {
                    // Attributes with a blank short text are left out. The callback returns true
                    // for every attribute it is given.
                    if (!string.IsNullOrWhiteSpace(m.mmkurz))
                        liste.Add(new Merkmal(m, nr));
                    return true;
                });
            return liste;
        }
    }
}
