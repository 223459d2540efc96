/*
 * Backs the item part of a supplier complaint editor: it reads and writes the complaint record
 * that the parent view model holds as SelectedLiefRekla, and keeps the supplier's complaint
 * settings (ReklaBest) for that record. When the parent selects a new record, the class moves its
 * change subscription to that record, reloads the settings and announces every property anew.
 * Changes on the record are relayed under this class's property names. Two commands add a claimed
 * item number after checks against branch, supplier and product group, and reload the settings,
 * optionally first dropping claimed items that no longer match the chosen supplier or product
 * group.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.UI.Dialogs;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
    public class LieferantenReklamationArtikel : NotifyBase
    {
        /// <summary>
        /// Settings loaded for the current supplier and product group; null until loaded or when
        /// loading fails, which makes the derived flags false and RAMCode empty.
        /// </summary>
        private ReklaBest _ReklaBest;

        private RelayICommand _ReklamationsPartnerHolen;

        private RelayICommand _IdentNummerHinzufuegen;

        private Paketdienst _SelectedPaketdienst;

        /// <summary>
        /// Cache for SerienNummernBetrieb; null until the INI value is first read.
        /// </summary>
        private bool? _SerienNummernBetireb;

        private LieferantenreklamationBearbeitenViewModel lieferantenreklamationBearbeitenViewModel;
        /// <summary>
        /// The record whose PropertyChanged this instance is subscribed to, kept so the handler can
        /// be removed after the parent has already switched to another record.
        /// </summary>
        private INotifyPropertyChanged _abonnierteLiefRekla;

        public LieferantenReklamationArtikel(LieferantenreklamationBearbeitenViewModel lieferantenreklamationBearbeitenViewModel)
        {
            this.lieferantenreklamationBearbeitenViewModel = lieferantenreklamationBearbeitenViewModel;
            // Every property here reads through the parent's SelectedLiefRekla, so the parent's
            // change events drive all refreshing.
            lieferantenreklamationBearbeitenViewModel.PropertyChanged += LieferantenreklamationBearbeitenViewModel_PropertyChanged;
        }

        public string RAMCode
        {
            get
            {
                // The getter has a side effect: when the settings carry a fixed number and the
                // record's code is blank, the fixed number is written into the record and
                // returned; a code already present on the record wins over the fixed one.
                if (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla == null || ReklaBest == null)
                {
                    return string.Empty;
                }
                if (!string.IsNullOrWhiteSpace(ReklaBest.FesteRAMNummer) && string.IsNullOrWhiteSpace(lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.RMACode))
                {
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.RMACode = ReklaBest.FesteRAMNummer;
                }
                return lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.RMACode;
            }
            set
            {
                lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.RMACode = value;
                RaisePropertyChanged(() => RAMCode);
            }
        }

        public bool RAMErforderlich
        {
            get
            {
                return ReklaBest?.RMAErforderlich ?? false;
            }
        }

        public bool RechnungAnLieferantenGedruckt
        {
            get
            {
                return lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla?.RechnungAnLieferantenGedruckt ?? false;
            }
            set
            {
                // Setting true stamps the LieferantenreklamationGedruckt time, the configured
                // branch and the parent's employee number on the record; false resets them to
                // DateTime.MinValue and zero. Branch and employee numbers are cast to short for
                // the record's fields.
                lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.RechnungAnLieferantenGedruckt = value;
                if (value)
                {
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenreklamationGedrucktZeitpunkt = DateTime.Now;
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenreklamationGedrucktInFiliale = (short)App.StartParameter.InitConfig.InfomanDBAInfo.FilialID;
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenreklamationGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
                }
                else
                {
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenreklamationGedrucktZeitpunkt = DateTime.MinValue;
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenreklamationGedrucktInFiliale = 0;
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenreklamationGedrucktVonMitarbeiter = 0;
                }
                RaisePropertyChanged(() => RechnungAnLieferantenGedruckt);
            }
        }

        public bool ReglaGebuehrAbrechnenVisible
        {
            get
            {
                return lieferantenreklamationBearbeitenViewModel?.SelectedLiefRekla?.ReklaGebuehr ?? false;
            }
        }

        public ReklaBest ReklaBest
        {
            get
            {
                return _ReklaBest;
            }
            set
            {
                // RAMErforderlich and UnfreiSendenMoeglich derive from the settings, so they are
                // announced along with it.
                _ReklaBest = value;
                RaisePropertyChanged(() => ReklaBest);
                RaisePropertyChanged(() => RAMErforderlich);
                RaisePropertyChanged(() => UnfreiSendenMoeglich);
            }
        }

        public bool ReklaGebuehrGedruckt
        {
            get
            {
                return lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla?.ReklaGebuehrGedruckt ?? false;
            }
            set
            {
                // Same stamping and resetting as RechnungAnLieferantenGedruckt, but on the
                // LieferantenrechnungGedruckt fields.
                lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklaGebuehrGedruckt = value;
                if (value)
                {
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenrechnungGedrucktZeitpunkt = DateTime.Now;
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenrechnungGedrucktInFiliale = (short)App.StartParameter.InitConfig.InfomanDBAInfo.FilialID;
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenrechnungGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
                }
                else
                {
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenrechnungGedrucktZeitpunkt = DateTime.MinValue;
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenrechnungGedrucktInFiliale = 0;
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantenrechnungGedrucktVonMitarbeiter = 0;
                }
                RaisePropertyChanged(() => ReklaGebuehrGedruckt);
            }
        }

        /// <summary>
        /// Asks for an item number (typed, or picked among the items of the claim's supplier and
        /// product group) and adds it to the claim.
        /// </summary>
        public ICommand IdentNummerHinzufuegen
        {
            get
            {
                // Enabled only while a record is selected. A cancelled dialog does nothing; a
                // confirmed entry that is not an integer, or that AddIdentNummer rejects, shows
                // the not-found message.
                return _IdentNummerHinzufuegen ?? (_IdentNummerHinzufuegen = new RelayICommand(p => lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla != null, p =>
                {
                    // The dialog gets the record's current supplier and product group, 0 when
                    // unset.
                    var dialog = new EinzelteilSuchenEingeben(SelectedReklaPartnerLieferant, SelectedReklaPartnerWarengruppe);
                    if (dialog.Show() == true && (!int.TryParse(dialog.IdentNummer, out var nummer) || !AddIdentNummer(nummer)))
                        MetroMessageBox.Show(App.FindString("eintragXNichtGefunden", dialog.IdentNummer), App.FindString("fehler"), MetroMessageBoxButton.OK);
                }));
            }
        }

        public ICommand ReklamationsPartnerHolen
        {
            get
            {
                if (_ReklamationsPartnerHolen == null)
                {
                    // Created without a can-execute check; the parameter decides whether
                    // LadeReklamationsPartner prompts and filters claimed items (null) or only
                    // reloads the settings (any other value).
                    _ReklamationsPartnerHolen = new RelayICommand(LadeReklamationsPartner);
                }
                return _ReklamationsPartnerHolen;
            }
        }

        public Paketdienst SelectedPaketdienst
        {
            get
            {
                return _SelectedPaketdienst;
            }
            set
            {
                _SelectedPaketdienst = value;
                RaisePropertyChanged(() => SelectedPaketdienst);
            }
        }

        public int SelectedReklaPartnerLieferant
        {
            get
            {
                return lieferantenreklamationBearbeitenViewModel?.SelectedLiefRekla?.LieferantNummer ?? 0;
            }
            set
            {
                // Without a selected record the value is dropped, yet the change is still
                // announced, so bound controls fall back to 0.
                if (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla != null)
                {
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantNummer = value;
                }
                RaisePropertyChanged(() => SelectedReklaPartnerLieferant);
            }
        }

        public int SelectedReklaPartnerWarengruppe
        {
            get
            {
                return lieferantenreklamationBearbeitenViewModel?.SelectedLiefRekla?.Warengruppe ?? 0;
            }
            set
            {
                if (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla != null)
                {
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Warengruppe = value;
                }
                RaisePropertyChanged(() => SelectedReklaPartnerWarengruppe);
            }
        }

        public bool SerienNummernBetrieb
        {
            get
            {
                // Read once from the INI file; only the exact value "1" enables serial numbers,
                // and the result is cached for the life of this instance.
                if (!_SerienNummernBetireb.HasValue)
                {
                    _SerienNummernBetireb = App.StartParameter.IniFile.ReadValue("BERECHNUNGEN", "seriennummern") == "1";
                }
                return _SerienNummernBetireb.Value;
            }
        }

        public bool UnfreiSendenMoeglich
        {
            get
            {
                return ReklaBest?.UnfreiSenden ?? false;
            }
        }

        private bool ReklamlierteIdentNummernEmpty
        {
            get
            {
                // True when every slot is 0, which includes a zero-length array; free slots are
                // marked by 0 rather than by a shorter array.
                for (var i = 0; i < lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern.Length; i++)
                {
                    if (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern[i] != 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Returns true when the number is stored or was already present, false on rejection,
        /// lookup failure or a full array.
        /// </summary>
        private bool AddIdentNummer(int nummer)
        {
            var reklamierteIdentnummern = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern;
            var flag = true;
            try
            {
                var einzelteil = EinzelteileDBA.LeseEinzelteil(nummer);
                var bezeichnung = Bezlib.LeseBezeichnung(einzelteil.bezeichnung);
                // A record without a supplier adopts supplier and product group from the item's
                // characteristics 7 and 1; these stay on the record even if the branch check below
                // then rejects the item.
                if (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantNummer == 0)
                {
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantNummer = bezeichnung.merkmale[7];
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Warengruppe = bezeichnung.merkmale[1];
                }
                // Rejected when the item belongs to another branch, or the record's supplier is
                // unset or differs from the item's.
                if (App.StartParameter.InitConfig.InfomanDBAInfo.FilialID != einzelteil.filiale || lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantNummer <= 0 || lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.LieferantNummer != bezeichnung.merkmale[7])
                {
                    return false;
                }
                // Product group 0 accepts any group; a positive group must equal the item's, and a
                // negative one falls to the rejection. A number already present returns true
                // without changing the array or Menge.
                if (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Warengruppe == 0 || (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Warengruppe > 0 && lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Warengruppe == bezeichnung.merkmale[1]))
                {
                    for (var j = 0; j < reklamierteIdentnummern.Length; j++)
                    {
                        if (reklamierteIdentnummern[j] == nummer)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Any failure reading the item or its description counts as not found.
                return false;
            }
            // The number goes into the first 0 slot, e.g. [4711, 0, 0] plus 4712 gives [4711,
            // 4712, 0] and raises Menge by 1; with no 0 slot, flag stays true and the method
            // returns false.
            for (var k = 0; k < reklamierteIdentnummern.Length; k++)
            {
                if (reklamierteIdentnummern[k] == 0)
                {
                    reklamierteIdentnummern[k] = nummer;
                    flag = false;
                    break;
                }
            }
            if (!flag)
            {
                // The array, written in place above, is handed back through the record's property
                // setter.
                lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern = reklamierteIdentnummern;
                lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Menge = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Menge + 1;
                return true;
            }
            return false;
        }

        private void LieferantenreklamationBearbeitenViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new complaint record drops the old settings and record, subscribes to the new
            // record and reloads the settings without the confirmation prompt.
            if (e.PropertyName == "SelectedLiefRekla")
            {
                // Unsubscribing from the tracked record stops events of a record that is no longer
                // shown from reaching this instance.
                if (_abonnierteLiefRekla != null)
                    _abonnierteLiefRekla.PropertyChanged -= SelectedLiefRekla_PropertyChanged;
                _abonnierteLiefRekla = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla;
                ReklaBest = null;
                if (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla != null)
                {
                    // Removing before adding keeps a single subscription if the same record is
                    // selected again.
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.PropertyChanged -= SelectedLiefRekla_PropertyChanged;
                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.PropertyChanged += SelectedLiefRekla_PropertyChanged;
                    // The argument only needs to be non-null for LadeReklamationsPartner to skip
                    // its filtering branch.
                    ReklamationsPartnerHolen.ExecuteIfEnabled(123);
                }
                // An empty property name tells listeners that all properties changed, which also
                // refreshes RAMCode and the other values read through the record.
                RaisePropertyChanged(string.Empty);
            }
            else if (e.PropertyName == "Mitarbeiter")
            {
                RaisePropertyChanged(() => ReklaBest);
            }
        }

        private void SelectedLiefRekla_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The two print flags share their names with this class's properties and are relayed
            // unchanged; the other names map to differently named properties.
            if (e.PropertyName == "ReklaGebuehrGedruckt" || e.PropertyName == "RechnungAnLieferantenGedruckt")
            {
                RaisePropertyChanged(e.PropertyName);
            }
            else if (e.PropertyName == "LieferantNummer")
            {
                RaisePropertyChanged(() => SelectedReklaPartnerLieferant);
            }
            else if (e.PropertyName == "Warengruppe")
            {
                RaisePropertyChanged(() => SelectedReklaPartnerWarengruppe);
            }
            else if (e.PropertyName == "ReklaGebuehr")
            {
                RaisePropertyChanged(() => ReglaGebuehrAbrechnenVisible);
            }
        }

        private void LadeReklamationsPartner(object p)
        {
            try
            {
                REKLABEST rEKLABEST;
                // Only a run with a null parameter and claimed items asks before changing them;
                // cancelling returns before the settings are reloaded.
                if (p == null && !ReklamlierteIdentNummernEmpty)
                {
                    if (MetroMessageBox.Show(App.FindString("liefbestAendernWarnung"), App.FindString("loeschen"), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                    {
                        return;
                    }
                    try
                    {
                        // Both databases stay open for the loop and are closed in finally, even if
                        // a read throws.
                        EinzelteileDBA.OeffneDatenbank();
                        var ptr = Artlib.OeffneDatenbank();
                        MERKMAL? nullable = null;
                        MERKMAL? nullable2 = null;
                        for (var i = 0; i < lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern.Length; i++)
                        {
                            if (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern[i] == 0)
                            {
                                lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern[i] = 0;
                            }
                            else
                            {
                                var einzelteil = EinzelteileDBA.ReadEinzelteil(lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern[i]);
                                var artikel = Artlib.ReadArtikel(ptr, einzelteil.artikel);
                                // The supplier and product group characteristics are looked up
                                // once, on the first claimed item, and only when the number is
                                // positive; an unset one does not filter.
                                if (!nullable.HasValue && SelectedReklaPartnerLieferant > 0)
                                {
                                    nullable = Mmlib.LeseMerkmal(MERKMALTYPE.Lief, SelectedReklaPartnerLieferant);
                                }
                                if (!nullable2.HasValue && SelectedReklaPartnerWarengruppe > 0)
                                {
                                    nullable2 = Mmlib.LeseMerkmal(MERKMALTYPE.Warengruppen, SelectedReklaPartnerWarengruppe);
                                }
                                // An item whose article short code for supplier (mmkurz_8) or
                                // product group (mmkurz_2) differs from the chosen one has its
                                // slot cleared to 0.
                                if ((nullable.HasValue && artikel.mmkurz_8 != nullable.Value.mmkurz) || (nullable2.HasValue && artikel.mmkurz_2 != nullable2.Value.mmkurz))
                                {
                                    lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern[i] = 0;
                                }
                            }
                        }
                        // Assigning the array to itself passes the in-place changes through the
                        // record's property setter.
                        lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ReklamierteIdentnummern;
                    }
                    finally
                    {
                        EinzelteileDBA.SchliesseDatenbank();
                        Artlib.SchliesseDatenbank();
                    }
                }
                // Settings are cleared first, so any failure below leaves ReklaBest null.
                ReklaBest = null;
                rEKLABEST = default(REKLABEST);
                // If the supplier fallback also throws, the empty catch keeps ReklaBest null
                // without a message; only errors outside this block, such as in the filtering
                // above, reach the error box below.
                try
                {
                    try
                    {
                        // When reading the stored settings for this supplier and product group
                        // throws, the fields are filled from the supplier's own record instead.
                        rEKLABEST = ReklaBestDBA.ReklBestDatenLesen(SelectedReklaPartnerLieferant, SelectedReklaPartnerWarengruppe, REKLABEST_ADRTYPE.Lieferant);
                    }
                    catch (Exception)
                    {
                        var lieferant = LieferantenDBA.LeseRecord(SelectedReklaPartnerLieferant);
                        rEKLABEST.iRMAerforderlich = lieferant.firma_rmaerforderlich;
                        rEKLABEST.iUnfreiSenden = lieferant.firma_unfreisenden;
                        rEKLABEST.sAdresse = lieferant.firma_reklamationsadresse;
                        rEKLABEST.sAnsprechpartner = lieferant.firma_reklamap;
                        rEKLABEST.sFax = lieferant.firma_reklamfax;
                        rEKLABEST.sFesteRMAnummer = lieferant.firma_festermanummer;
                        rEKLABEST.sTelefon = lieferant.firma_reklamtel;
                    }
                    ReklaBest = new ReklaBest(rEKLABEST);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                MetroMessageBox.Show(App.FindString("fehlerBeimLaden", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
            }
        }
    }
}
