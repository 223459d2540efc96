/*
 * Fills the report fields of the LiefRekla record selected in the wrapped
 * LieferantenreklamationBearbeitenViewModel and starts the print. The Drucken command takes a
 * DruckTypen value and picks a title and a form from it. For most types it then writes the current
 * time and the Filiale and Mitarbeiter numbers into the record, and it finds the report file
 * through two ini lookups. It saves through the edit view model's Speichern command and calls
 * Report.Print with three callbacks. IPGetObject turns each field index into text, IPNeedsNextPage
 * grants one page and IPNextDetail always answers true. Drucken resets the per-print state
 * (DruckZeit, MorePages, the cached EINZELTEIL) just before each print, so the callbacks work on
 * the current record.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.IO;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;
using ReportEngine;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
    /// <summary>
    /// Keeps no selection of its own. Every field read goes through the edit view model passed to
    /// the constructor, so printed values show whatever record that view model has selected when
    /// each callback runs.
    /// </summary>
    public class LieferantenReklamationDruckViewModel : NotifyBase
    {
        #region Felder

        /// <summary>
        /// Built on the first read of Drucken and reused afterwards, so the CanExecute and Execute
        /// delegates are created once per view model.
        /// </summary>
        private RelayICommand _Drucken;
        /// <summary>
        /// Backing field for KundenStatusconverter. It stays null until a KUNDEN_REKLAMATIONSSTATUS
        /// field is requested, the only place that converter is used.
        /// </summary>
        private LieferReklaKundenStatusToStringConverter _KundenStatusconverter;
        /// <summary>
        /// Backing field for LieferantenReklaStatusConverter. It is created only when a
        /// LIEFERANTEN_REKLAMATIONSSTATUS field is requested.
        /// </summary>
        private LiefReklaStatusToStringConverter _LieferantenReklaStatusConverter;
        /// <summary>
        /// Tax rate in hundredths of a percent, as computed by MWST. Zero is also the not-yet-read
        /// marker, so a configured rate of zero makes MWST read the ini again on every access.
        /// </summary>
        private int _MWST;
        /// <summary>
        /// Cache for SelectedLiefReklaEinzelteil; null means not loaded. Drucken clears it before
        /// each print so the record is read again for the current first ident number. A failed read
        /// stores default(EINZELTEIL), which counts as loaded until the next print.
        /// </summary>
        private EINZELTEIL? _SelectedLiefReklaEinzelteil;
        /// <summary>
        /// Backing field for StatusConverter. It is created only when the STATUS field is
        /// requested.
        /// </summary>
        private LieferantenStatusToStringConverter _StatusConverter;
        /// <summary>
        /// Cache for TelReklaabteilung. As long as the ini lookup returns null the field stays null
        /// and the lookup is repeated on the next access.
        /// </summary>
        private string _TelReklaabteilung;
        /// <summary>
        /// Set once in Drucken just before Report.Print and printed by TAGESDATUM. Every page and
        /// field of one print shows the same date, even if the job takes longer.
        /// </summary>
        private DateTime DruckZeit;
        /// <summary>
        /// Source of the selected record, the Filiale and Mitarbeiter numbers, the Speichern
        /// command and the Artikel data (ReklaBest, SelectedPaketdienst) that the print fields
        /// read.
        /// </summary>
        private LieferantenreklamationBearbeitenViewModel lieferantenreklamationBearbeitenViewModel;
        /// <summary>
        /// Page flag for IPNeedsNextPage. Drucken sets it to true, and the first IPNeedsNextPage
        /// call after that uses it up.
        /// </summary>
        private bool MorePages;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Only stores the edit view model and reads nothing yet. The reference must not be null
        /// once Drucken is queried, because CanExecute reads SelectedLiefRekla, Filiale and
        /// Mitarbeiter through it.
        /// </summary>
        public LieferantenReklamationDruckViewModel(LieferantenreklamationBearbeitenViewModel lieferantenreklamationBearbeitenViewModel)
        {
            this.lieferantenreklamationBearbeitenViewModel = lieferantenreklamationBearbeitenViewModel;
        }
        #endregion

        #region Eigenschaften

        /// <summary>
        /// Print command. Its parameter is the DruckTypen value of the form to print, and it stays
        /// disabled until the conditions in the first delegate hold.
        /// </summary>
        public ICommand Drucken
        {
            get
            {
                // Built on first access; the same RelayICommand instance is returned on every
                // later read.
                if (_Drucken == null)
                    _Drucken = new RelayICommand(
                     p =>
                     {
                         // Printing needs a selected record and positive Filiale and Mitarbeiter
                         // numbers. Every print type except Kostenvoranschlag writes these two
                         // numbers, cast to short, into the record as the printing branch and
                         // employee.
                         return
                             SelectedLiefRekla != null &&
                             lieferantenreklamationBearbeitenViewModel.Filiale > 0 &&
                             lieferantenreklamationBearbeitenViewModel.Mitarbeiter > 0;

                     },
                     p =>
                     {
                         // Any exception from here on ends in a single error box carrying the
                         // exception message and is never rethrown. This covers a bad parameter,
                         // bad ini values, the save and the report engine. Stamps already written
                         // to the record before the failure are not reset.
                         try
                         {
                             // An unboxing cast: the command parameter must box a DruckTypen
                             // value. A string parameter throws InvalidCastException, which the
                             // catch below reports.
                             var druck = (LieferantenReklamationDruckViewModel.DruckTypen)p;

                             // REPORTPFAD/file gives the form folder; the same folder is used for
                             // the form ini and for the report file.
                             string formularePfad = App.StartParameter.IniFile.ReadValue("REPORTPFAD", "file");
                             // Only the text before the first '*' is kept. For example,
                             // \Formulare\* leaves \Formulare\. If the configured value holds no
                             // '*', IndexOf returns -1, Substring throws
                             // ArgumentOutOfRangeException and the catch shows it. The check that
                             // follows adds the first character of InitConfig.IniFile and a colon,
                             // so with that file on drive D the folder becomes D:\Formulare\.
                             formularePfad = formularePfad.Substring(0, formularePfad.IndexOf('*'));

                             // Pfad für Netzwerklaufwerke korrigieren
                             if (!formularePfad.Contains(':'))
                                 formularePfad = App.StartParameter.InitConfig.IniFile.Substring(0, 1) + ":" + formularePfad;


                             // Filled by the switch: titel goes to Report.Print, iniPfad names the
                             // form's own ini file, and ipFilePfad is the report file read from
                             // that ini.
                             string titel = null;
                             string iniPfad = null;
                             string ipFilePfad = null;

                             // Each case picks a localized title and a FORMULARE key for the form
                             // ini. Every case except Kostenvoranschlag also writes the current
                             // time and the Filiale and Mitarbeiter numbers into the record.
                             // Kundenerledigung, Kundengutschrift, Lieferantenrechnung and
                             // Lieferantenreklamaion also set a boolean printed flag. A value
                             // outside the seven cases leaves titel and iniPfad null.
                             switch (druck)
                             {
                                 // Kostenvoranschlag only chooses a title and form
                                 // (FormularNamen61) and writes nothing into the record. The save
                                 // below therefore stores only changes made elsewhere.
                                 case LieferantenReklamationDruckViewModel.DruckTypen.Kostenvoranschlag:
                                     titel = App.FindString("kostenvoranschlag");
                                     iniPfad = Path.Combine(formularePfad, App.StartParameter.IniFile.ReadValue("FORMULARE", "FormularNamen61"));
                                     break;

                                 // These stamps are written before Report.Print runs, so the
                                 // KUNDENERLEDIGUNG_GEDRUCKT_* fields on this same form already
                                 // show this print's time, branch and employee.
                                 case LieferantenReklamationDruckViewModel.DruckTypen.Kundenerledigung:
                                     titel = App.FindString("kundenerledigung");
                                     SelectedLiefRekla.ErledigungGedruckt = true;
                                     SelectedLiefRekla.KundenerledigungGedrucktZeitpunkt = DateTime.Now;
                                     // The short casts apply to every stamping case. A Filiale or
                                     // Mitarbeiter number above 32767 wraps to a negative value in
                                     // the stored field.
                                     SelectedLiefRekla.KundenerledigungDruckfiliale = (short)lieferantenreklamationBearbeitenViewModel.Filiale;
                                     SelectedLiefRekla.KundenerledigungGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
                                     iniPfad = Path.Combine(formularePfad, App.StartParameter.IniFile.ReadValue("FORMULARE", "FormularNamen55"));
                                     break;

                                 // Sets GutschriftGedruckt and stores its time in
                                 // KundengrutschiftGedrucktZeitpunkt, the property that
                                 // KUNDENGUTSCHRIFT_GEDRUCKT_ZEITPUNKT prints. The form comes from
                                 // FormularNamen56.
                                 case LieferantenReklamationDruckViewModel.DruckTypen.Kundengutschrift:
                                     titel = App.FindString("kundengutschrift");
                                     SelectedLiefRekla.GutschriftGedruckt = true;
                                     SelectedLiefRekla.KundengrutschiftGedrucktZeitpunkt = DateTime.Now;
                                     SelectedLiefRekla.KundenGutschriftGedrucktInFiliale = (short)lieferantenreklamationBearbeitenViewModel.Filiale;
                                     SelectedLiefRekla.KundenGutschriftGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
                                     iniPfad = Path.Combine(formularePfad, App.StartParameter.IniFile.ReadValue("FORMULARE", "FormularNamen56"));
                                     break;

                                 case LieferantenReklamationDruckViewModel.DruckTypen.Lieferantenrechnung:
                                     titel = App.FindString("lieferantenrechnung");
                                     // The supplier invoice (the claim fee) sets ReklaGebuehrGedruckt as its printed flag.
                                     SelectedLiefRekla.ReklaGebuehrGedruckt = true;
                                     // The three Lieferantenrechnung stamps feed the
                                     // LIEFERANTENRECHNUNG_GEDRUCKT_* fields. The form key is
                                     // FormularNamen58.
                                     SelectedLiefRekla.LieferantenrechnungGedrucktZeitpunkt = DateTime.Now;
                                     SelectedLiefRekla.LieferantenrechnungGedrucktInFiliale = (short)lieferantenreklamationBearbeitenViewModel.Filiale;
                                     SelectedLiefRekla.LieferantenrechnungGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
                                     iniPfad = Path.Combine(formularePfad, App.StartParameter.IniFile.ReadValue("FORMULARE", "FormularNamen58"));
                                     break;

                                 // This case sets RechnungAnLieferantenGedruckt as its printed
                                 // flag. Its stamps feed the LIEFERANTENREKLAMATION_GEDRUCKT_*
                                 // fields, and the form comes from FormularNamen57.
                                 case LieferantenReklamationDruckViewModel.DruckTypen.Lieferantenreklamaion:
                                     titel = App.FindString("lieferantenreklamation");
                                     SelectedLiefRekla.RechnungAnLieferantenGedruckt = true;
                                     SelectedLiefRekla.LieferantenreklamationGedrucktZeitpunkt = DateTime.Now;
                                     SelectedLiefRekla.LieferantenreklamationGedrucktInFiliale = (short)lieferantenreklamationBearbeitenViewModel.Filiale;
                                     SelectedLiefRekla.LieferantenreklamationGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
                                     iniPfad = Path.Combine(formularePfad, App.StartParameter.IniFile.ReadValue("FORMULARE", "FormularNamen57"));
                                     break;

                                 // Mahnung and RAMAnforderung store only time, branch and
                                 // employee, with no boolean printed flag. As with every stamping
                                 // type, printing again overwrites the earlier stamps.
                                 case LieferantenReklamationDruckViewModel.DruckTypen.Mahnung:
                                     titel = App.FindString("mahnung");
                                     SelectedLiefRekla.MahnungGedrucktZeitpunkt = DateTime.Now;
                                     SelectedLiefRekla.MahnungGedrucktInFiliale = (short)lieferantenreklamationBearbeitenViewModel.Filiale;
                                     SelectedLiefRekla.MahnungGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
                                     iniPfad = Path.Combine(formularePfad, App.StartParameter.IniFile.ReadValue("FORMULARE", "FormularNamen60"));
                                     break;

                                 // The title key is rmaAnforderung and the form key is
                                 // FormularNamen59. The stamps feed the RMA_ANFORDERUNG_GEDRUCKT_*
                                 // fields.
                                 case LieferantenReklamationDruckViewModel.DruckTypen.RAMAnforderung:
                                     titel = App.FindString("rmaAnforderung");
                                     SelectedLiefRekla.RMAAnforderungGedrucktZeitpunkt = DateTime.Now;
                                     SelectedLiefRekla.RMAAnforderungGedrucktInFiliale = (short)lieferantenreklamationBearbeitenViewModel.Filiale;
                                     SelectedLiefRekla.RMAAnforderungGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
                                     iniPfad = Path.Combine(formularePfad, App.StartParameter.IniFile.ReadValue("FORMULARE", "FormularNamen59"));
                                     break;
                             }
                             // The form ini's REPORT/ipfile entry names the report file. It is
                             // joined with the same form folder only at the Report.Print call.
                             ipFilePfad = new WindowsIniFile(iniPfad)
                                  .ReadValue("REPORT", "ipfile");


                             // Änderungen speichern, Felder wurden auf gedruckt gesetzt
                             lieferantenreklamationBearbeitenViewModel.Speichern.ExecuteIfEnabled();

                             // State for the callbacks: the date for TAGESDATUM, one granted page
                             // for IPNeedsNextPage, and an empty single-part cache so
                             // SelectedLiefReklaEinzelteil reloads for this record. All three are
                             // set after the save has been requested and before printing starts.
                             DruckZeit = DateTime.Now;
                             MorePages = true;
                             _SelectedLiefReklaEinzelteil = null;
                             // Report.Print receives the full report path, the three callbacks and
                             // the title from the switch. Any field the report requests is
                             // answered by IPGetObject from the state prepared above.
                             Report.Print(Path.Combine(formularePfad, ipFilePfad), IPGetObject, IPNeedsNextPage, IPNextDetail, titel);
                         }
                         catch (Exception ex)
                         {
                             // App.FindString formats the fehlerBeimDruck text with the exception
                             // message. The fehler text is the box title.
                             MetroMessageBox.Show(
                                 App.FindString("fehlerBeimDruck", ex.Message),
                                 App.FindString("fehler"));
                         }
                     }
                     );
                return _Drucken;
            }
        }

        /// <summary>
        /// Not cached: each read asks the edit view model, so a selection change is seen at once.
        /// IPGetObject reads it without a null check and relies on the record the command's
        /// CanExecute required when printing began.
        /// </summary>
        public LiefRekla SelectedLiefRekla
        {
            get
            {
                return lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla;
            }
        }

        /// <summary>
        /// Loads the single-part record for the first ident number once per print and caches it.
        /// Any exception from the lookup yields default(EINZELTEIL), whose fields are all zero or
        /// null, and that value is cached too. This includes an IndexOutOfRangeException for an
        /// empty ident array.
        /// </summary>
        public EINZELTEIL SelectedLiefReklaEinzelteil
        {
            get
            {
                // Every read in IPGetObject sits behind a ReklamierteIdentnummern[0] != 0 test,
                // directly or through short-circuit evaluation. The lookup therefore only runs for
                // records that have a first ident number.
                if (_SelectedLiefReklaEinzelteil == null)
                {
                    try
                    {
                        _SelectedLiefReklaEinzelteil = EinzelteileDBA.LeseEinzelteil(SelectedLiefRekla.ReklamierteIdentnummern[0]);
                    }
                    catch (Exception)
                    {
                        _SelectedLiefReklaEinzelteil = default(EINZELTEIL);
                    }
                }
                // Value cannot throw here, because both branches above assign a non-null value.
                return _SelectedLiefReklaEinzelteil.Value;
            }
        }

        /// <summary>
        /// Created on first use and kept for the view model's lifetime.
        /// </summary>
        private LieferReklaKundenStatusToStringConverter KundenStatusconverter
        {
            get
            {
                if (_KundenStatusconverter == null)
                    _KundenStatusconverter = new LieferReklaKundenStatusToStringConverter();
                return _KundenStatusconverter;
            }
        }

        /// <summary>
        /// Created on first use and kept for the view model's lifetime.
        /// </summary>
        private LiefReklaStatusToStringConverter LieferantenReklaStatusConverter
        {
            get
            {
                if (_LieferantenReklaStatusConverter == null)
                    _LieferantenReklaStatusConverter = new LiefReklaStatusToStringConverter();
                return _LieferantenReklaStatusConverter;
            }
        }

        private int MWST
        {
            get
            {
                // A missing or zero rate leaves _MWST at 0. The ini is then read again on every
                // access, and GetNettoBetrag works with a 0 % rate, which yields a tax share of 0.
                if (_MWST == 0)
                {
                    // The ini holds the rate as a fraction (0.19 = 19 %), kept as hundredths of a
                    // percent (1900). A missing value falls back to "0".
                    var satz = (App.StartParameter.IniFile.ReadValue("BERECHNUNGEN", "mehrwertsteuer") ?? "0").ChangeType<double>();
                    // The added 0.001 keeps a product that lands just below a whole number from
                    // truncating one lower. If 10000 * satz comes out as 1899.9999…, it becomes
                    // 1900.0009… and the int cast keeps 1900.
                    if (satz != 0)
                        _MWST = (int)((10000.0 * satz) + 0.001);
                }
                return _MWST;
            }
        }

        /// <summary>
        /// Created on first use and kept for the view model's lifetime.
        /// </summary>
        private LieferantenStatusToStringConverter StatusConverter
        {
            get
            {
                if (_StatusConverter == null)
                    _StatusConverter = new LieferantenStatusToStringConverter();
                return _StatusConverter;
            }
        }

        /// <summary>
        /// Phone text for REKLAMATIONSABTEILUNG_TELEFON from EIGNER/fi_telefon. It is read once and
        /// then reused, unless the lookup returned null.
        /// </summary>
        private string TelReklaabteilung
        {
            get
            {
                if (_TelReklaabteilung == null)
                    _TelReklaabteilung = App.StartParameter.IniFile.ReadValue("EIGNER", "fi_telefon");
                return _TelReklaabteilung;
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Answers true on the first call after Drucken sets MorePages and false on every later
        /// call until the next print.
        /// </summary>
        protected virtual bool IPNeedsNextPage()
        {
            if (MorePages)
            {
                MorePages = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Answers true on every call; the view model keeps no detail position of its own.
        /// </summary>
        protected virtual bool IPNextDetail()
        {
            return true;
        }

        /// <summary>
        /// Takes a gross amount in cents and returns the tax share in cents: the gross amount minus
        /// the net amount derived from the MWST rate. With MWST 1900 and brutto 1190: bruttoValue
        /// is 11.90, nettoTmp is 11.90 / 119 * 100 = 10.0, zurecht is 10.005, nettovalue is 1000,
        /// and the result is 1190 - 1000 = 190.
        /// </summary>
        private int GetNettoBetrag(int brutto)
        {
            int nettovalue;
            double mwsatzTmp, bruttoValue, nettoTmp;
            // MWST is in hundredths of a percent, so 1900 becomes the percentage 19.0 here.
            double mwst = ((double)MWST) / 100.0;


            bruttoValue = ((double)brutto) / 100.0;
            nettoTmp = bruttoValue / (100.0 + mwst) * 100.0;

            // Adding half a cent before the int cast rounds the net value half up to whole cents:
            // 10.004 gives 1000 cents and 10.006 gives 1001.
            double zurecht = (nettoTmp + 0.005);
            nettovalue = (int)(zurecht * 100.0);

            // The difference is returned, not nettovalue. The only caller,
            // IN_DER_GESAMTSUMME_MWST_ENTHALTEN, prints it as the tax contained in the fee.
            int gesamtMWST = brutto - nettovalue;
            return gesamtMWST;
        }

        /// <summary>
        /// Report engine callback that maps a field index to its text. decimals and tsdpoint are
        /// passed on to Textdefs.ZahlToString for number fields, and seite feeds the page text.
        /// Fields ending in _TXT return localized labels through App.FindString. Data fields read
        /// the selected record, the edit view model's Artikel data, or lookups in the Merkmal lists
        /// and supplier records.
        /// </summary>
        private string IPGetObject(int index, int decimals, int tsdpoint, int seite)
        {
            string returnval = null;



            // The cast accepts any int. An index with no matching case falls through the switch
            // and ends as an empty string.
            switch ((DruckFields)index)
            {
                case DruckFields.TAGESDATUM:
                    // Uses DruckZeit rather than the current time, so all pages of one print show
                    // the same date.
                    returnval = DruckZeit.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.TITEL_KUNDENERLEDIGUNG:
                    returnval = App.FindString("liresDruckTiteklKundenerledigung");
                    break;
                case DruckFields.TITEL_KUNDENGUTSCHRIFT:
                    returnval = App.FindString("gutschrift");
                    break;
                case DruckFields.TITEL_LIEFERANTENREKLAMATION:
                    // The title depends on KundenReklamationsStatus: Reparaturangebot and
                    // Kostenvoranschlag have their own texts, and every other status uses the
                    // general title.
                    switch (SelectedLiefRekla.KundenReklamationsStatus)
                    {
                        case LIEFREKLA_KUNDENSTATUS.Reparaturangebot:
                            returnval = App.FindString("liresDruckTiteklRepatatur");
                            break;
                        case LIEFREKLA_KUNDENSTATUS.Kostenvoranschlag:
                            returnval = App.FindString("liresDruckTiteklKostenvoranschlag");
                            break;
                        default:
                            returnval = App.FindString("liresDruckTiteklLieferantenreklamation");
                            break;
                    }
                    break;
                case DruckFields.TITEL_LIEFERANTENRECHNUNG:
                    returnval = App.FindString("rechnung");
                    break;
                case DruckFields.TITEL_RMA_ANFORDERUNG:
                    returnval = App.FindString("liresDruckTiteklRMAAnforderung");
                    break;
                case DruckFields.TITEL_MAHNUNG:
                    returnval = App.FindString("liresDruckTiteklMahnung");
                    break;
                case DruckFields.SEITE:
                    // seite is the page number supplied by the report engine, formatted into the
                    // liresDruckSeite text.
                    returnval = App.FindString("liresDruckSeite", seite);
                    break;
                case DruckFields.STATUS:
                    // The converters are called with the value only; parameter, target type and
                    // culture are null. The returned object is turned into text with ToString.
                    returnval = StatusConverter.Convert(SelectedLiefRekla.Status, null, null, null).ToString();
                    break;
                case DruckFields.ANGENOMMEN_IN_FILIALE:
                    // Branch numbers go through Textdefs.ZahlToString with the decimals and
                    // tsdpoint the report asks for with this field.
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.Annahmefiliale, decimals, tsdpoint);
                    break;
                case DruckFields.ANGENOMMEN_VON_MITARBEITER:
                    // Employee numbers become long texts from the MERKMALTYPE.mmnKunde list.
                    // MerkmalLangtext returns null when the lookup fails, which prints as empty.
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnKunde, SelectedLiefRekla.AngenommenVonMitarbeiter);
                    break;
                case DruckFields.ANGENOMMEN_ZEITPUNKT:
                    // Dates print as dd.MM.yyyy. A timestamp that was never set prints its default
                    // value, 01.01.0001.
                    returnval = SelectedLiefRekla.Annahmezeitpunkt.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.KUNDENERLEDIGUNG_GEDRUCKT_IN_FILIALE:
                    // The GEDRUCKT_IN_FILIALE, _VON_MITARBEITER and _ZEITPUNKT triples print the
                    // stamps Drucken writes. For the form being printed they already hold this
                    // print's values; for other form types they show the last stored stamps.
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.KundenerledigungDruckfiliale, decimals, tsdpoint);
                    break;
                case DruckFields.KUNDENERLEDIGUNG_GEDRUCKT_VON_MITARBEITER:
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnKunde, SelectedLiefRekla.KundenerledigungGedrucktVonMitarbeiter);
                    break;
                case DruckFields.KUNDENERLEDIGUNG_GEDRUCKT_ZEITPUNKT:
                    returnval = SelectedLiefRekla.KundenerledigungGedrucktZeitpunkt.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.KUNDENGUTSCHRIFT_GEDRUCKT_IN_FILIALE:
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.KundenGutschriftGedrucktInFiliale, decimals, tsdpoint);
                    break;
                case DruckFields.KUNDENGUTSCHRIFT_GEDRUCKT_VON_MITARBEITER:
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnKunde, SelectedLiefRekla.KundenGutschriftGedrucktVonMitarbeiter);
                    break;
                case DruckFields.KUNDENGUTSCHRIFT_GEDRUCKT_ZEITPUNKT:
                    returnval = SelectedLiefRekla.KundengrutschiftGedrucktZeitpunkt.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.LIEFERANTENREKLAMATION_GEDRUCKT_IN_FILIALE:
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.LieferantenreklamationGedrucktInFiliale, decimals, tsdpoint);
                    break;
                case DruckFields.LIEFERANTENREKLAMATION_GEDRUCKT_VON_MITARBEITER:
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnKunde, SelectedLiefRekla.LieferantenreklamationGedrucktVonMitarbeiter);
                    break;
                case DruckFields.LIEFERANTENREKLAMATION_GEDRUCKT_ZEITPUNKT:
                    returnval = SelectedLiefRekla.LieferantenreklamationGedrucktZeitpunkt.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.LIEFERANTENRECHNUNG_GEDRUCKT_IN_FILIALE:
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.LieferantenrechnungGedrucktInFiliale, decimals, tsdpoint);
                    break;
                case DruckFields.LIEFERANTENRECHNUNG_GEDRUCKT_VON_MITARBEITER:
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnKunde, SelectedLiefRekla.LieferantenrechnungGedrucktVonMitarbeiter);
                    break;
                case DruckFields.LIEFERANTENRECHNUNG_GEDRUCKT_ZEITPUNKT:
                    returnval = SelectedLiefRekla.LieferantenrechnungGedrucktZeitpunkt.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.RMA_ANFORDERUNG_GEDRUCKT_IN_FILIALE:
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.RMAAnforderungGedrucktInFiliale, decimals, tsdpoint);
                    break;
                case DruckFields.RMA_ANFORDERUNG_GEDRUCKT_VON_MITARBEITER:
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnKunde, SelectedLiefRekla.RMAAnforderungGedrucktVonMitarbeiter);
                    break;
                case DruckFields.RMA_ANFORDERUNG_GEDRUCKT_ZEITPUNKT:
                    returnval = SelectedLiefRekla.RMAAnforderungGedrucktZeitpunkt.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.MAHNUNG_GEDRUCKT_IN_FILIALE:
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.MahnungGedrucktInFiliale, decimals, tsdpoint);
                    break;
                case DruckFields.MAHNUNG_GEDRUCKT_VON_MITARBEITER:
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnKunde, SelectedLiefRekla.MahnungGedrucktVonMitarbeiter);
                    break;
                case DruckFields.MAHNUNG_GEDRUCKT_ZEITPUNKT:
                    returnval = SelectedLiefRekla.MahnungGedrucktZeitpunkt.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.KUNDENNUMMER:
                    // Kundennummer is numeric and formatted like the branch numbers.
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.Kundennummer, decimals, tsdpoint);
                    break;
                case DruckFields.KUNDENADRESSE:
                    // Address and other free-text fields print as stored; a null value becomes an
                    // empty string at the end of the method.
                    returnval = SelectedLiefRekla.Kundenadresse;
                    break;
                case DruckFields.KUNDENREKLAMATIONSADRESSE:
                    returnval = SelectedLiefRekla.Kundenreklamationsadresse;
                    break;
                case DruckFields.RUECKINFO:
                    // Each REPARATUR_RUECKINFO value has its own text key. Any other value leaves
                    // returnval null, so the field prints empty.
                    switch (SelectedLiefRekla.Rueckrufanforderung)
                    {
                        case de.BrileTia.Infoman.KassenDB.REPARATUR_RUECKINFO.TEXT_REP_RUECK_POST:
                            returnval = App.FindString("liresDruckRueckrufPost");
                            break;
                        case de.BrileTia.Infoman.KassenDB.REPARATUR_RUECKINFO.TEXT_REP_RUECK_SMS:
                            returnval = App.FindString("liresDruckRueckrufSMS");
                            break;
                        case de.BrileTia.Infoman.KassenDB.REPARATUR_RUECKINFO.TELEFON_REP_RUECK_ANRUF:
                            returnval = App.FindString("liresDruckRueckrufAnruf");
                            break;
                        case de.BrileTia.Infoman.KassenDB.REPARATUR_RUECKINFO.TEXT_REP_RUECK_MAIL:
                            returnval = App.FindString("liresDruckRueckrufEMail");
                            break;
                    }
                    break;
                case DruckFields.RUECKINFO_MAIL_SMS_TEL:
                    // Printed as stored beside the RUECKINFO choice; null becomes empty.
                    returnval = SelectedLiefRekla.RueckrufanforderungTelefonSms;
                    break;
                case DruckFields.LIEFERANT_ADRESSE:
                    // ReklaBest may be null. The null-conditional read then gives null and the
                    // field prints empty. The other LIEFERANT_* contact fields follow the same
                    // rule, and the PAKETDIENST fields do the same with SelectedPaketdienst.
                    // Artikel itself is read without a check.
                    returnval = lieferantenreklamationBearbeitenViewModel.Artikel.ReklaBest?.Adresse;
                    break;
                case DruckFields.VORAUSSICHTLICHER_FERTIGSTELLTERMIN:
                    // The planned completion date uses the same dd.MM.yyyy format as the stamps.
                    returnval = SelectedLiefRekla.Fertigstellungsdatum.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.BEMERKUNG:
                    returnval = SelectedLiefRekla.Bemerkung;
                    break;
                case DruckFields.KOPFZEILE:
                    returnval = SelectedLiefRekla.Kopfzeile;
                    break;
                case DruckFields.FUSSZEILE:
                    returnval = SelectedLiefRekla.Fusszeile;
                    break;
                case DruckFields.EINLEITUNGSTEXT:
                    returnval = SelectedLiefRekla.Einleitungstext;
                    break;
                case DruckFields.SONSTIGE_GRUENDE:
                    returnval = SelectedLiefRekla.SonstigeReklamationsgruende;
                    break;
                case DruckFields.REKLAMATIONSGRUENDE:
                    returnval = SelectedLiefRekla.Reklamationsgruende;
                    break;
                case DruckFields.BESCHREIBUNG:
                    returnval = SelectedLiefRekla.Beschreibung;
                    break;
                case DruckFields.LIEFERANT:
                    // The supplier name comes from the mmnSchieblade list and the group name from
                    // mmnHbtGuppe, each keyed by the number stored on the record.
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnSchieblade, SelectedLiefRekla.LieferantNummer);
                    break;
                case DruckFields.WARENGRUPPE:
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnHbtGuppe, SelectedLiefRekla.Warengruppe);
                    break;
                case DruckFields.RMA_BITTE:
                    // Each LIEFREKLA_RMABITTE value has its own text key. NoCall uses the
                    // gutschrift key that TITEL_KUNDENGUTSCHRIFT also prints, and any other value
                    // prints empty.
                    switch (SelectedLiefRekla.RMABitte)
                    {
                        case LIEFREKLA_RMABITTE.SolePrint:
                            returnval = App.FindString("liresDruckTiteklRMAKeine");
                            break;
                        case LIEFREKLA_RMABITTE.AllPrint:
                            returnval = App.FindString("liresDruckTiteklRMAAlles");
                            break;
                        case LIEFREKLA_RMABITTE.NoCall:
                            returnval = App.FindString("gutschrift");
                            break;
                        case LIEFREKLA_RMABITTE.Replacement:
                            returnval = App.FindString("liresDruckTiteklRMAErsatz");
                            break;
                        case LIEFREKLA_RMABITTE.Repair:
                            returnval = App.FindString("liresDruckTiteklRMAReparatur");
                            break;
                        case LIEFREKLA_RMABITTE.Examination:
                            returnval = App.FindString("liresDruckTiteklRMAPruefung");
                            break;
                    }
                    break;
                case DruckFields.RMA_CODE:
                    // RMA code and the later Paketnummer print as stored on the record.
                    returnval = SelectedLiefRekla.RMACode;
                    break;
                case DruckFields.LIEFERANT_ANSPRECHPARTNER:
                    returnval = lieferantenreklamationBearbeitenViewModel.Artikel.ReklaBest?.Ansprechpartner;
                    break;
                case DruckFields.LIEFERANT_TELEFON:
                    returnval = lieferantenreklamationBearbeitenViewModel.Artikel.ReklaBest?.Telefon;
                    break;
                case DruckFields.LIEFERANT_FAX:
                    returnval = lieferantenreklamationBearbeitenViewModel.Artikel.ReklaBest?.Fax;
                    break;
                case DruckFields.LIEFERANT_RMA_ERFORDERLICH:
                    // A text prints only when ReklaBest exists and the flag is true; otherwise the
                    // field stays empty. LIEFERANT_UNFREI_SENDEN below works the same way.
                    if (lieferantenreklamationBearbeitenViewModel.Artikel.ReklaBest?.RMAErforderlich ?? false)
                        returnval = App.FindString("liresDruckTiteklRMAErforderlich");
                    break;
                case DruckFields.LIEFERANT_UNFREI_SENDEN:
                    if (lieferantenreklamationBearbeitenViewModel.Artikel.ReklaBest?.UnfreiSenden ?? false)
                        returnval = App.FindString("liresDruckTiteklUnfreiSenden");
                    break;
                // The offset computed below assumes the ten enum members are numbered
                // consecutively. For example, REKLAMIERTE_IDENTNUMMERN3 is three above the first
                // member and selects indices 30 to 39.
                case DruckFields.REKLAMIERTE_IDENTNUMMERN0:
                case DruckFields.REKLAMIERTE_IDENTNUMMERN1:
                case DruckFields.REKLAMIERTE_IDENTNUMMERN2:
                case DruckFields.REKLAMIERTE_IDENTNUMMERN3:
                case DruckFields.REKLAMIERTE_IDENTNUMMERN4:
                case DruckFields.REKLAMIERTE_IDENTNUMMERN5:
                case DruckFields.REKLAMIERTE_IDENTNUMMERN6:
                case DruckFields.REKLAMIERTE_IDENTNUMMERN7:
                case DruckFields.REKLAMIERTE_IDENTNUMMERN8:
                case DruckFields.REKLAMIERTE_IDENTNUMMERN9:
                    // Field n prints the nonzero ident numbers n*10 to n*10+9.
                    returnval = ReklamierteIdentnummern((index - (int)DruckFields.REKLAMIERTE_IDENTNUMMERN0) * 10);
                    break;
                case DruckFields.REKLAMATIONSGEBUEHR:
                    // N2 prints two decimals with the group and decimal separators of the current
                    // culture.
                    returnval = SelectedLiefRekla.Reklamationsgebuehr.ToString("N2");
                    break;
                case DruckFields.LIEFERANTEN_REKLAMATIONSSTATUS:
                    returnval = LieferantenReklaStatusConverter.Convert(SelectedLiefRekla.LieferantenReklamationsStatus, null, null, null).ToString();
                    break;
                case DruckFields.KUNDEN_REKLAMATIONSSTATUS:
                    returnval = KundenStatusconverter.Convert(SelectedLiefRekla.KundenReklamationsStatus, null, null, null).ToString();
                    break;
                case DruckFields.PAKETVERSENDER:
                    // The parcel service fields read SelectedPaketdienst from the edit view
                    // model's Artikel data. They are empty when nothing is selected.
                    returnval = lieferantenreklamationBearbeitenViewModel.Artikel.SelectedPaketdienst?.Name;
                    break;
                case DruckFields.PAKETDIENSTSTANDARDNR:
                    returnval = lieferantenreklamationBearbeitenViewModel.Artikel.SelectedPaketdienst?.Standartnummer;
                    break;
                case DruckFields.PAKETDIENSTTELEFON:
                    returnval = lieferantenreklamationBearbeitenViewModel.Artikel.SelectedPaketdienst?.Telefon;
                    break;
                case DruckFields.PAKETDIENSTTELEFON_TXT:
                    returnval = App.FindString("liresDruckTiteklPaketdienstTelefon");
                    break;
                case DruckFields.PAKETNUMMER:
                    returnval = SelectedLiefRekla.Paketnummer;
                    break;
                case DruckFields.ARTIKEL:
                    // With a first ident number, the article text comes from the single part's
                    // article number through the mmnArtikel list. Without one, the article text
                    // stored on the record is printed.
                    if (SelectedLiefRekla.ReklamierteIdentnummern[0] != 0)
                        returnval = MerkmalLangtext(MERKMALTYPE.mmnArtikel, SelectedLiefReklaEinzelteil.artikel);
                    else
                        returnval = SelectedLiefRekla.Artikel;
                    break;
                case DruckFields.MENGE:
                    // Menge is formatted through ZahlToString and is also the multiplier for
                    // GESAMT and VK_GESAMT.
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.Menge, decimals, tsdpoint);
                    break;
                case DruckFields.KAUFDATUM:
                    if (SelectedLiefRekla.ReklamierteIdentnummern[0] != 0)
                        returnval = SelectedLiefReklaEinzelteil.letzterumtauschtag.ToString();
                    else
                        returnval = SelectedLiefRekla.KaufDatum.ToString("dd.MM.yyyy");
                    break;
                case DruckFields.GROESSE:
                    if (SelectedLiefRekla.ReklamierteIdentnummern[0] != 0)
                        returnval = MerkmalLangtext(MERKMALTYPE.mmnGroesse, SelectedLiefReklaEinzelteil.groesse);
                    else
                        returnval = SelectedLiefRekla.Groesse;
                    break;
                case DruckFields.EK:
                    if (SelectedLiefRekla.ReklamierteIdentnummern[0] != 0)
                        returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefReklaEinzelteil.ek, decimals, tsdpoint);
                    else
                        returnval = SelectedLiefRekla.Einkaufspreis.ToString("N2");
                    break;
                case DruckFields.SVK:
                    // Taken together, the condition holds only when a first ident number exists
                    // and the single part's svk divided by 100 equals Verkaufspreis; otherwise SVK
                    // prints empty. For example, svk 4990 with Verkaufspreis 49.90 prints the svk
                    // value. Inside, svk 0 can only match a Verkaufspreis of 0, which the N2
                    // branch prints as a zero amount.
                    if ((SelectedLiefRekla.ReklamierteIdentnummern[0] == 0 ||
                        SelectedLiefReklaEinzelteil.svk / 100m == SelectedLiefRekla.Verkaufspreis)
                        && SelectedLiefRekla.ReklamierteIdentnummern[0] != 0)
                    {
                        if (SelectedLiefRekla.ReklamierteIdentnummern[0] != 0 && SelectedLiefReklaEinzelteil.svk > 0)
                            returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefReklaEinzelteil.svk, decimals, tsdpoint);
                        else
                            returnval = SelectedLiefRekla.Verkaufspreis.ToString("N2");
                    }
                    break;
                case DruckFields.GESAMT:
                    // Both branches pass ZahlToString an amount in hundredths multiplied by Menge.
                    // For example, Einkaufspreis 12.50 and Menge 3 give 1250 * 3 = 3750. The int
                    // cast drops fractions of a cent, so 12.345 counts as 1234. The record price
                    // is also used when a single part was found but its ek is 0.
                    if (SelectedLiefRekla.ReklamierteIdentnummern[0] != 0 && SelectedLiefReklaEinzelteil.ek > 0)
                        returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefReklaEinzelteil.ek * SelectedLiefRekla.Menge, decimals, tsdpoint);
                    else
                        returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(((int)(SelectedLiefRekla.Einkaufspreis * 100)) * SelectedLiefRekla.Menge, decimals, tsdpoint);
                    break;
                case DruckFields.VK_GESAMT:
                    // Same scheme as GESAMT with svk and Verkaufspreis. An svk of 0 falls back to
                    // the record's price even when a single part was found.
                    if (SelectedLiefRekla.ReklamierteIdentnummern[0] != 0 && SelectedLiefReklaEinzelteil.svk > 0)
                        returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefReklaEinzelteil.svk * SelectedLiefRekla.Menge, decimals, tsdpoint);
                    else
                        returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(((int)(SelectedLiefRekla.Verkaufspreis * 100)) * SelectedLiefRekla.Menge, decimals, tsdpoint);
                    break;
                case DruckFields.ANGEZAHLT:
                    // The down payment prints with N2, like the claim fee.
                    returnval = SelectedLiefRekla.Anzahlung.ToString("N2");
                    break;
                case DruckFields.KASSENREPARATUR_NUMMER:
                    // Prints the number through ZahlToString for any value, zero included.
                    // REPARATUR_NR below prints it only when it is positive.
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(SelectedLiefRekla.Kassenreparaturnummer, decimals, tsdpoint);
                    break;
                case DruckFields.TAGESDATUM_TXT:
                    // From here on, _TXT cases return fixed localized labels, which do not depend
                    // on the selected record unless noted.
                    returnval = App.FindString("liresDruckTagesdatum");
                    break;
                case DruckFields.STATUS_TXT:
                    returnval = App.FindString("liresDruckStatus");
                    break;
                case DruckFields.ANGENOMMEN_IN_FILIALE_TXT:
                    returnval = App.FindString("liresDruckAngenommenInFiliale");
                    break;
                case DruckFields.ANGENOMMEN_VON_MITARBEITER_TXT:
                    returnval = App.FindString("liresDruckAngenommenVonMitarbeiter");
                    break;
                case DruckFields.ANGENOMMEN_ZEITPUNKT_TXT:
                    returnval = App.FindString("liresDruckAngenommenZeitpunkt");
                    break;
                case DruckFields.KUNDENERLEDIGUNG_GEDRUCKT_IN_FILIALE_TXT:
                    returnval = App.FindString("liresDruckKundenerledigungGedruckInFiliale");
                    break;
                case DruckFields.KUNDENERLEDIGUNG_GEDRUCKT_VON_MITARBEITER_TXT:
                    returnval = App.FindString("liresDruckKundenerledigungGedruckVonMitarbeiter");
                    break;
                case DruckFields.KUNDENERLEDIGUNG_GEDRUCKT_ZEITPUNKT_TXT:
                    returnval = App.FindString("liresDruckKundenerledigungGedruckZeitpunkt");
                    break;
                case DruckFields.KUNDENGUTSCHRIFT_GEDRUCKT_IN_FILIALE_TXT:
                    returnval = App.FindString("liresDruckKundengutschriftGedruckInFiliale");
                    break;
                case DruckFields.KUNDENGUTSCHRIFT_GEDRUCKT_VON_MITARBEITER_TXT:
                    returnval = App.FindString("liresDruckKundengutschriftGedruckVonMitarbeiter");
                    break;
                case DruckFields.KUNDENGUTSCHRIFT_GEDRUCKT_ZEITPUNKT_TXT:
                    returnval = App.FindString("liresDruckKundengutschriftGedruckZeitpunkt");
                    break;
                case DruckFields.LIEFERANTENREKLAMATION_GEDRUCKT_IN_FILIALE_TXT:
                    returnval = App.FindString("liresDruckLieferantenReklamationGedrucktInFiliale");
                    break;
                case DruckFields.LIEFERANTENREKLAMATION_GEDRUCKT_VON_MITARBEITER_TXT:
                    returnval = App.FindString("liresDruckLieferantenReklamationGedrucktVonMitarbeiter");
                    break;
                case DruckFields.LIEFERANTENREKLAMATION_GEDRUCKT_ZEITPUNKT_TXT:
                    returnval = App.FindString("liresDruckLieferantenReklamationGedrucktZeitpunkt");
                    break;
                case DruckFields.LIEFERANTENRECHNUNG_GEDRUCKT_IN_FILIALE_TXT:
                    returnval = App.FindString("liresDruckLieferantenRechungGedrucktInFiliale");
                    break;
                case DruckFields.LIEFERANTENRECHNUNG_GEDRUCKT_VON_MITARBEITER_TXT:
                    returnval = App.FindString("liresDruckLieferantenRechungGedrucktVonMitarbeiter");
                    break;
                case DruckFields.LIEFERANTENRECHNUNG_GEDRUCKT_ZEITPUNKT_TXT:
                    returnval = App.FindString("liresDruckLieferantenRechungGedrucktZeitpunkt");
                    break;
                case DruckFields.RMA_ANFORDERUNG_GEDRUCKT_IN_FILIALE_TXT:
                    returnval = App.FindString("liresDruckRMAAnforderungGedruckInFiliale");
                    break;
                case DruckFields.RMA_ANFORDERUNG_GEDRUCKT_VON_MITARBEITER_TXT:
                    returnval = App.FindString("liresDruckRMAAnforderungGedruckVonMitarbeiter");
                    break;
                case DruckFields.RMA_ANFORDERUNG_GEDRUCKT_ZEITPUNKT_TXT:
                    returnval = App.FindString("liresDruckRMAAnforderungGedruckZeitpunkt");
                    break;
                case DruckFields.MAHNUNG_GEDRUCKT_IN_FILIALE_TXT:
                    returnval = App.FindString("liresDruckMahnungGedrucktInFiliale");
                    break;
                case DruckFields.MAHNUNG_GEDRUCKT_VON_MITARBEITER_TXT:
                    returnval = App.FindString("liresDruckMahnungGedrucktVonMitarbeiter");
                    break;
                case DruckFields.MAHNUNG_GEDRUCKT_ZEITPUNKT_TXT:
                    returnval = App.FindString("liresDruckMahnungGedrucktZeitpunkt");
                    break;
                case DruckFields.KUNDENNUMMER_TXT:
                    returnval = App.FindString("liresDruckKundennummer");
                    break;
                case DruckFields.KUNDENADRESSE_TXT:
                    returnval = App.FindString("liresDruckKundenadresse");
                    break;
                case DruckFields.KUNDENREKLAMATIONSADRESSE_TXT:
                    returnval = App.FindString("liresDruckKundenReklamationsAdresse");
                    break;
                case DruckFields.RUECKINFO_TXT:
                    returnval = App.FindString("liresDruckRueckrufinfo");
                    break;
                case DruckFields.RUECKINFO_MAIL_SMS_TEL_TXT:
                    returnval = App.FindString("liresDruckRueckrufinfoMailSMSTel");
                    break;
                case DruckFields.LIEFERANT_ADRESSE_TXT:
                    returnval = App.FindString("liresDruckLieferantenAdresse");
                    break;
                case DruckFields.VORAUSSICHTLICHER_FERTIGSTELLTERMIN_TXT:
                    returnval = App.FindString("liresDruckVoraussichtlicherFertigstellungsTermin");
                    break;
                case DruckFields.BEMERKUNG_TXT:
                    returnval = App.FindString("liresDruckBemerkung");
                    break;
                case DruckFields.KOPFZEILE_TXT:
                    returnval = App.FindString("liresDruckKopfzeile");
                    break;
                case DruckFields.FUSSZEILE_TXT:
                    returnval = App.FindString("liresDruckFusszeile");
                    break;
                case DruckFields.EINLEITUNGSTEXT_TXT:
                    returnval = App.FindString("liresDruckEinleitungstext");
                    break;
                case DruckFields.SONSTIGE_GRUENDE_TXT:
                    returnval = App.FindString("liresDruckSonstigeGruende");
                    break;
                case DruckFields.REKLAMATIONSGRUENDE_TXT:
                    returnval = App.FindString("liresDruckReklamationsgruende");
                    break;
                case DruckFields.BESCHREIBUNG_TXT:
                    returnval = App.FindString("liresDruckBeschreibung");
                    break;
                case DruckFields.LIEFERANT_TXT:
                    returnval = App.FindString("liresDruckLieferant");
                    break;
                case DruckFields.WARENGRUPPE_TXT:
                    returnval = App.FindString("liresDruckWarengruppe");
                    break;
                case DruckFields.RMA_BITTE_TXT:
                    returnval = App.FindString("liresDruckRMABitte");
                    break;
                case DruckFields.RMA_CODE_TXT:
                    returnval = App.FindString("liresDruckRMACode");
                    break;
                case DruckFields.LIEFERANT_ANSPRECHPARTNER_TXT:
                    returnval = App.FindString("liresDruckLieferantAnsprechpartner");
                    break;
                case DruckFields.LIEFERANT_TELEFON_TXT:
                    returnval = App.FindString("liresDruckLieferantTelefon");
                    break;
                case DruckFields.LIEFERANT_FAX_TXT:
                    returnval = App.FindString("liresDruckLieferantFax");
                    break;
                case DruckFields.REKLAMIERTE_IDENTNUMMERN_TXT:
                    returnval = App.FindString("liresDruckIdentnummern");
                    break;
                case DruckFields.REKLAMATIONSGEBUEHR_TXT:
                    returnval = App.FindString("liresDruckReklaGebuehr");
                    break;
                case DruckFields.LIEFERANTEN_REKLAMATIONSSTATUS_TXT:
                    returnval = App.FindString("liresDruckLieferantenStatus");
                    break;
                case DruckFields.KUNDEN_REKLAMATIONSSTATUS_TXT:
                    returnval = App.FindString("liresDruckKudenStatus");
                    break;
                case DruckFields.PAKETVERSENDER_TXT:
                    returnval = App.FindString("liresDruckPaketversender");
                    break;
                case DruckFields.PAKETNUMMER_TXT:
                    returnval = App.FindString("liresDruckPaketnummer");
                    break;
                case DruckFields.ARTIKEL_TXT:
                    returnval = App.FindString("liresDruckArtikel");
                    break;
                case DruckFields.MENGE_TXT:
                    returnval = App.FindString("liresDruckMenge");
                    break;
                case DruckFields.KAUFDATUM_TXT:
                    returnval = App.FindString("liresDruckKaufdatum");
                    break;
                case DruckFields.GROESSE_TXT:
                    returnval = App.FindString("liresDruckGroesse");
                    break;
                case DruckFields.EK_TXT:
                    // Effective rule: the plain price label is used unless a first ident number
                    // exists and the single part's ek divided by 100 equals Einkaufspreis. In that
                    // case the EK price label is used.
                    if (!(SelectedLiefRekla.ReklamierteIdentnummern[0] == 0 ||
                        SelectedLiefReklaEinzelteil.ek / 100m == SelectedLiefRekla.Einkaufspreis) ||
                        SelectedLiefRekla.ReklamierteIdentnummern[0] == 0)
                        returnval = App.FindString("liresDruckPreis");
                    else
                        returnval = App.FindString("liresDruckEKPreis");
                    break;
                case DruckFields.SVK_TXT:
                    // The SVK label appears only when a first ident number exists and the single
                    // part's ek divided by 100 equals Einkaufspreis; otherwise this label is
                    // empty.
                    if ((SelectedLiefRekla.ReklamierteIdentnummern[0] == 0 ||
                        SelectedLiefReklaEinzelteil.ek / 100m == SelectedLiefRekla.Einkaufspreis)
                        && SelectedLiefRekla.ReklamierteIdentnummern[0] != 0)
                        returnval = App.FindString("liresDruckSVK");
                    break;
                case DruckFields.LIEFERANT_KUNDENNUMMER:
                    // For a positive supplier number, the supplier record is read and its first
                    // non-blank Kundennummern entry is printed. If every entry is blank the field
                    // stays empty. A failed read prints the exception message in the field instead
                    // of stopping the report.
                    if (SelectedLiefRekla.LieferantNummer > 0)
                    {
                        try
                        {
                            var liefer = LieferantenDBA.LeseRecord(SelectedLiefRekla.LieferantNummer);
                            foreach (var str in liefer.Kundennummern)
                            {
                                if (!string.IsNullOrWhiteSpace(str))
                                {
                                    returnval = str;
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            returnval = ex.Message;
                        }
                    }
                    break;
                case DruckFields.LIEFERANT_KUNDENNUMMER_TXT:
                    returnval = App.FindString("liresDruckLieferantKundennummer");
                    break;
                case DruckFields.REKLAMATIONSNUMMER:
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.StringToThreeDigitPointString(SelectedLiefRekla.ReklaNummer);
                    break;
                case DruckFields.REKLAMATIONSNUMMER_TXT:
                    returnval = App.FindString("liresDruckReklanummer");
                    break;
                case DruckFields.REPARATUR_NR:
                    // Only a positive Kassenreparaturnummer is printed; zero or below leaves the
                    // field empty.
                    if (SelectedLiefRekla.Kassenreparaturnummer > 0)
                        returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.StringToThreeDigitPointString(SelectedLiefRekla.Kassenreparaturnummer.ToString());
                    break;
                case DruckFields.REPARATUR_NR_TXT:
                    returnval = App.FindString("liresDruckReparaturnummer");
                    break;
                case DruckFields.ZUSATZ_NR:
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.StringToThreeDigitPointString(SelectedLiefRekla.ZusatzReklanummer);
                    break;
                case DruckFields.ZUSATZ_NR_TXT:
                    returnval = App.FindString("liresDruckZusatznummer");
                    break;
                case DruckFields.SIE_REKLAMIERTEN_TXT:
                    returnval = App.FindString("liresDruckZusatznummer");
                    break;
                case DruckFields.ARTIKEL_IST_HINTERLEGT_TXT:
                    returnval = App.FindString("liresDruckArtikelAnKasseHinterlegt");
                    break;
                case DruckFields.WIR_BEDAUERN_UNANNEHMLICHKEITEN_TXT:
                    returnval = App.FindString("liresDruckBedauernUnannehmlichkeiten");
                    break;
                case DruckFields.WARENGRUPPENBILDNAME_VORDERSEITE:
                    // The group's long text is turned into an image file name by
                    // LiefReklaDBA.CreateBilderFileName, with true for VORDERSEITE and false for
                    // RUECKSEITE. When the lookup fails, both fields stay empty.
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnHbtGuppe, SelectedLiefRekla.Warengruppe);
                    if (returnval != null)
                        returnval = LiefReklaDBA.CreateBilderFileName(true, returnval);
                    break;
                case DruckFields.WARENGRUPPENBILDNAME_RUECKSEITE:
                    returnval = MerkmalLangtext(MERKMALTYPE.mmnHbtGuppe, SelectedLiefRekla.Warengruppe);
                    if (returnval != null)
                        returnval = LiefReklaDBA.CreateBilderFileName(false, returnval);
                    break;
                case DruckFields.UNSERE_KUNDENNUMMER_TXT:
                    returnval = App.FindString("liresDruckunsereKundennummer");
                    break;
                case DruckFields.IHRE_RMA_NUMMER_TXT:
                    returnval = App.FindString("liresDruckIhreRMANummer");
                    break;
                case DruckFields.UNSERE_REKLA_NR_TXT:
                    returnval = App.FindString("liresDruckUnsereReklaNummer");
                    break;
                case DruckFields.SEHR_GEEHRTE_DAMEN_HERREN_ERHALTEN_ARTIKEL_TXT:
                    returnval = App.FindString("liresDruckGeehrteErhaltenArtikel");
                    break;
                case DruckFields.RUECKSENDUNGSGRUENDE_TXT:
                    returnval = App.FindString("liresDruckRuecksendegruende");
                    break;
                case DruckFields.WIR_BITTEN_UM_TXT:
                    returnval = App.FindString("liresDruckWirBittenUm");
                    break;
                case DruckFields.MIT_FREUNDLICHEN_GRUESSEN_TXT:
                    returnval = App.FindString("liresDruckMitFreundlichenGruessen");
                    break;
                case DruckFields.HIERMIT_BERECHNEN_WIR_IHNEN_BEARBEITUNGSKOSTEN_TXT:
                    returnval = App.FindString("liresDruckHiermitBerechnenWirBearbeitungskosten");
                    break;
                case DruckFields.BEARBEITUNGSGEBUEHR_TXT:
                    returnval = App.FindString("liresDruckWirBearbitungsgebuehr");
                    break;
                case DruckFields.IN_DER_GESAMTSUMME_MWST_ENTHALTEN:
                    // The fee becomes cents through a truncating int cast, and GetNettoBetrag
                    // returns its tax share. ZahlToString then formats that share with 2 decimals
                    // and tsdpoint 0, whatever the report asked for. For example, a fee of 11.90
                    // at MWST 1900 gives 1190 cents and a tax share of 190.
                    returnval = de.BrileTia.Infoman.IMTextDefs.Textdefs.ZahlToString(
                                    GetNettoBetrag((int)(SelectedLiefRekla.Reklamationsgebuehr * 100)), 2, 0);
                    // The rate text is split into MWST / 100 and MWST % 100 with integer division.
                    // With MWST at 1900 (19 %), these are 19 and 0.
                    returnval = App.FindString("liresDruckInDerSummeEnthaltenMWST", MWST / 100, MWST % 100, returnval);
                    break;
                case DruckFields.ZHD_DER_REKLAMATIONSABTEILUNG_TXT:
                    returnval = App.FindString("liresDruckWirBearbitungsgebuehrZHDDerReklamationsabteilung");
                    break;
                case DruckFields.STAND_DER_REKLAMATION_TXT:
                    returnval = App.FindString("liresDruckStandDerReklamation");
                    break;
                case DruckFields.REKLAMATIONSABTEILUNG_TELEFON:
                    // The cached phone text is formatted into the label. If the ini had no value,
                    // FindString receives null for it.
                    returnval = App.FindString("liresDruckTelefonReklaabteilung", TelReklaabteilung);
                    break;
                case DruckFields.SEHR_GEHRTE_DAMEN_HERREN_ERTEILEN_RETOURENNR_TXT:
                    returnval = App.FindString("liresDruckSehrGehrteErteilteRetNummer");
                    break;
                case DruckFields.SIE_ERHALTEN_FUER_ARTIKEL_TXT:
                    returnval = App.FindString("liresDruckSieErhaltenFuerArtikel");
                    break;
                case DruckFields.EINE_GUTSCHRIFT:
                    returnval = App.FindString("liresDruckEineGutschrift");
                    break;
                case DruckFields.BETRAG_FREI_VERFUEGEN_KEINE_BARAUSZAHLUNG_TXT:
                    returnval = App.FindString("liresDruckBetragFreiVerfuegenKeineBarauszahlung");
                    break;
                case DruckFields.WIR_BITTEN_UM_IHR_VERSTAENDNIS_TXT:
                    returnval = App.FindString("liresDruckWirBittenUmVerstaendnis");
                    break;
                case DruckFields.TITEL_KOSTENVORANSCHLAG:
                    returnval = App.FindString("liresDruckTitelKostenvoranschlag");
                    break;
                case DruckFields.EINZELTEILBEZEICHNUNG:
                    // The record's Bezeichnung prints as stored, independent of the single-part
                    // lookup.
                    returnval = SelectedLiefRekla.Bezeichnung;
                    break;
                case DruckFields.EINZELTEILBEZEICHNUNG_TXT:
                    returnval = App.FindString("liresDruckETBezeichnung");
                    break;
                case DruckFields.EINEN_KOSTENVORANSCHLAG_IN_HOEHE_VON_TXT:
                    returnval = App.FindString("liresDruckKostenvoranschlagInHoeheVon");
                    break;
                case DruckFields.KUBS_LIEFERANTEN_KUNDENNUMMER:
                    // Unlike LIEFERANT_KUNDENNUMMER, this takes Kundennummern[0] as it is, even
                    // when it is blank. An empty collection or a failed read prints the exception
                    // message.
                    if (SelectedLiefRekla.LieferantNummer > 0)
                    {
                        try
                        {
                            returnval = LieferantenDBA.LeseRecord(SelectedLiefRekla.LieferantNummer).Kundennummern[0];
                        }
                        catch (Exception ex)
                        {
                            returnval = ex.Message;
                        }
                    }
                    break;
                case DruckFields.KUBS_LIEFERANTEN_KUNDENNUMMER_TXT:
                    returnval = App.FindString("liresDruckLieferantenKundennummer");
                    break;
            }
            // The report always receives a non-null string: unmatched indices and every null
            // result end here as an empty string.
            if (returnval == null)
                returnval = string.Empty;
            return returnval;
        }

        /// <summary>
        /// Reads the long text (mmtext) of entry nummer in list mmliste through Mmlib.LeseMerkmal.
        /// Any exception is swallowed and null is returned. IPGetObject prints that null as empty,
        /// and the image-name fields use it to skip building a file name.
        /// </summary>
        private string MerkmalLangtext(MERKMALTYPE mmliste, int nummer)
        {
            try
            {
                return Mmlib.LeseMerkmal(mmliste, nummer).mmtext;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Joins the nonzero entries among the ten ident numbers from start on with single spaces.
        /// Entries that are zero are skipped, and if all are zero the result is an empty string.
        /// </summary>
        private string ReklamierteIdentnummern(int start)
        {
            string returnval = "";
            // The loop stops at start + 10 or at the end of the array, whichever comes first, so a
            // start past the end yields an empty string. For example, entries 123, 0, 456 from
            // start 0 build "123 456 ", and TrimEnd removes the last space.
            for (int i = start; i < start + 10 && i < SelectedLiefRekla.ReklamierteIdentnummern.Length; i++)
            {
                if (SelectedLiefRekla.ReklamierteIdentnummern[i] != 0)
                    returnval += SelectedLiefRekla.ReklamierteIdentnummern[i].ToString() + " ";
            }
            return returnval.TrimEnd();
        }

        #endregion

        /// <summary>
        /// Parameter type of the Drucken command; the members take the values 0 to 6 in declaration
        /// order. Each one selects a title text, a FORMULARE key, and the record stamps written
        /// before printing.
        /// </summary>
        public enum DruckTypen : int
        {
            Kundenerledigung,
            Kundengutschrift,
            Kostenvoranschlag,
            Lieferantenreklamaion,
            Lieferantenrechnung,
            RAMAnforderung,
            Mahnung
        }
    }
}
