/*
 * Edits a LIEFREKLA struct through bindable properties and loads the linked customer on demand.
 * Texts pass through RemoveCEscapeCharsExceptNewLine, which keeps line breaks and clamps length;
 * money is held as whole cents and shown as decimal; dates are converted to Datum; status bits are
 * set or cleared one at a time. Both constructors make sure the ident number array exists, and
 * Kundennummer and Kunde keep the stored number and the cached customer object in step. Printouts
 * are stamped as triples of branch, employee and time per document kind.
 */
using System;
using de.BrileTia.Infoman.KassenDB;

namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// A supplier claim (<see cref="LIEFREKLA"/>) for editing and printing. Prices are in currency
    /// units (stored in cents); the print stamps are branch, employee and day of each printout.
    /// </summary>
    public class LiefRekla : InfomanStructWrapper<LIEFREKLA>
    {
        /// <summary>
        /// Cache for the Kunde getter; null means not loaded yet or not found, and it is cleared
        /// whenever Kundennummer is set.
        /// </summary>
        private Kunde _Kunde;

        public LiefRekla()
        {
            // A new claim gets a zeroed array of MAX_IDENTNUMMERN entries, so the ident list is
            // not null right after construction.
            InternesItem.lIdentnummern = new int[LIEFREKLA.MAX_IDENTNUMMERN];
        }

        public LiefRekla(LIEFREKLA rekla, int nummer) : base(rekla, nummer)
        {
            // A record passed in without the array gets one here too, with every entry 0.
            if (InternesItem.lIdentnummern == null)
                InternesItem.lIdentnummern = new int[LIEFREKLA.MAX_IDENTNUMMERN];
        }

        /// <summary>
        /// The claimed single parts (ident numbers, 0 = none); a set stores a copy, so bound lists refresh.
        /// </summary>
        public int[] ReklamierteIdentnummern
        {
            get { return InternesItem.lIdentnummern; }
            // Clone keeps later changes to the caller's array out of the record; a null value is
            // stored as null, since ?. skips Clone.
            set { InternesItem.lIdentnummern = (int[])value?.Clone(); RaisePropertyChanged(nameof(ReklamierteIdentnummern)); }
        }

        public int Kundennummer
        {
            get { return InternesItem.lKundennummer; }
            set
            {
                InternesItem.lKundennummer = value;
                // Dropping the cache makes the next Kunde get read the customer for the new
                // number; both names are raised because Kunde depends on the number.
                _Kunde = null;
                RaisePropertyChanged(nameof(Kundennummer));
                RaisePropertyChanged(nameof(Kunde));
            }
        }

        /// <summary>
        /// The customer of <see cref="Kundennummer"/>, read from the customer DB; null when there is none.
        /// </summary>
        public Kunde Kunde
        {
            get
            {
                // Reads only when nothing is cached, the number is positive and the customer DB is
                // initialized; with number 0 or an uninitialized DB it returns null without
                // reading.
                if (_Kunde == null && Kundennummer > 0 && Kunddba.DatabaseIsInitialized())
                {
                    try
                    {
                        // A read that throws an InfomanException leaves the cache null, so the
                        // next get tries again.
                        _Kunde = new Kunde(Kunddba.Read(Kundennummer), Kundennummer);
                    }
                    catch (InfomanException) { }
                }
                return _Kunde;
            }
            set
            {
                _Kunde = value;
                // The number follows the object: setting null stores 0, otherwise the object's
                // Nummer, whichever customer it holds.
                InternesItem.lKundennummer = value?.Nummer ?? 0;
                RaisePropertyChanged(nameof(Kundennummer));
                RaisePropertyChanged(nameof(Kunde));
            }
        }

        public int Menge
        {
            // Quantity is stored as given and is independent of how many ident numbers are filled.
            get { return InternesItem.lMenge; }
            set { InternesItem.lMenge = value; RaisePropertyChanged(nameof(Menge)); }
        }

        public int LieferantNummer
        {
            // Supplier and product group are kept as numbers only; unlike the customer, no record
            // is loaded for them.
            get { return InternesItem.lLieferant; }
            set { InternesItem.lLieferant = value; RaisePropertyChanged(nameof(LieferantNummer)); }
        }

        public int Warengruppe
        {
            get { return InternesItem.lWarengruppe; }
            set { InternesItem.lWarengruppe = value; RaisePropertyChanged(nameof(Warengruppe)); }
        }

        public int Kassenreparaturnummer
        {
            get { return InternesItem.lKassenreparaturnummer; }
            set { InternesItem.lKassenreparaturnummer = value; RaisePropertyChanged(nameof(Kassenreparaturnummer)); }
        }

        public string ReklaNummer
        {
            get { return InternesItem.sReklanummer; }
            // Text setters go through RemoveCEscapeCharsExceptNewLine, which keeps CR, LF and
            // characters above 31 except double quote and percent, then clamps to the limit, 31
            // for these short identifiers; e.g. "A<tab>B%" becomes "AB". Filtering runs first, so
            // dropped characters do not count toward the limit.
            set { InternesItem.sReklanummer = RemoveCEscapeCharsExceptNewLine(value, 31); RaisePropertyChanged(nameof(ReklaNummer)); }
        }

        public string ZusatzReklanummer
        {
            get { return InternesItem.sZusatzReklanummer; }
            set { InternesItem.sZusatzReklanummer = RemoveCEscapeCharsExceptNewLine(value, 31); RaisePropertyChanged(nameof(ZusatzReklanummer)); }
        }

        public string RMACode
        {
            get { return InternesItem.sRMACode; }
            set { InternesItem.sRMACode = RemoveCEscapeCharsExceptNewLine(value, 31); RaisePropertyChanged(nameof(RMACode)); }
        }

        public string Paketnummer
        {
            get { return InternesItem.sPaketnummer; }
            set { InternesItem.sPaketnummer = RemoveCEscapeCharsExceptNewLine(value, 31); RaisePropertyChanged(nameof(Paketnummer)); }
        }

        public string Artikel
        {
            get { return InternesItem.sArtikel; }
            set { InternesItem.sArtikel = RemoveCEscapeCharsExceptNewLine(value, 31); RaisePropertyChanged(nameof(Artikel)); }
        }

        public string Groesse
        {
            get { return InternesItem.sGroesse; }
            set { InternesItem.sGroesse = RemoveCEscapeCharsExceptNewLine(value, 31); RaisePropertyChanged(nameof(Groesse)); }
        }

        public string Bezeichnung
        {
            get { return InternesItem.sBezeichnung; }
            // Plain text of the claim with limit 63, not the designation object that Einzelteil
            // carries.
            set { InternesItem.sBezeichnung = RemoveCEscapeCharsExceptNewLine(value, 63); RaisePropertyChanged(nameof(Bezeichnung)); }
        }

        public string RueckrufanforderungTelefonSms
        {
            get { return InternesItem.sRueckrufTelefonSms; }
            // Phone or SMS number for the callback, limit 31; the kind of callback is held in
            // Rueckrufanforderung.
            set { InternesItem.sRueckrufTelefonSms = RemoveCEscapeCharsExceptNewLine(value, 31); RaisePropertyChanged(nameof(RueckrufanforderungTelefonSms)); }
        }

        public string Kundenadresse
        {
            get { return InternesItem.sKundenadresse; }
            // Address texts take limit 255 and keep their line breaks, so multi-line addresses can
            // be stored.
            set { InternesItem.sKundenadresse = RemoveCEscapeCharsExceptNewLine(value, 255); RaisePropertyChanged(nameof(Kundenadresse)); }
        }

        public string Kundenreklamationsadresse
        {
            get { return InternesItem.sKundenreklamationsadresse; }
            set { InternesItem.sKundenreklamationsadresse = RemoveCEscapeCharsExceptNewLine(value, 255); RaisePropertyChanged(nameof(Kundenreklamationsadresse)); }
        }

        public string Kopfzeile
        {
            get { return InternesItem.sKopfzeile; }
            // Header, intro and footer texts are stored per claim with limit 255, each keeping its
            // line breaks.
            set { InternesItem.sKopfzeile = RemoveCEscapeCharsExceptNewLine(value, 255); RaisePropertyChanged(nameof(Kopfzeile)); }
        }

        public string Einleitungstext
        {
            get { return InternesItem.sEinleitungstext; }
            set { InternesItem.sEinleitungstext = RemoveCEscapeCharsExceptNewLine(value, 255); RaisePropertyChanged(nameof(Einleitungstext)); }
        }

        public string Fusszeile
        {
            get { return InternesItem.sFusszeile; }
            set { InternesItem.sFusszeile = RemoveCEscapeCharsExceptNewLine(value, 255); RaisePropertyChanged(nameof(Fusszeile)); }
        }

        public string Reklamationsgruende
        {
            get { return InternesItem.sReklamationsgruende; }
            // Reasons and further reasons are two separate texts of up to 255 characters.
            set { InternesItem.sReklamationsgruende = RemoveCEscapeCharsExceptNewLine(value, 255); RaisePropertyChanged(nameof(Reklamationsgruende)); }
        }

        public string SonstigeReklamationsgruende
        {
            get { return InternesItem.sSonstigeReklamationsgruende; }
            set { InternesItem.sSonstigeReklamationsgruende = RemoveCEscapeCharsExceptNewLine(value, 255); RaisePropertyChanged(nameof(SonstigeReklamationsgruende)); }
        }

        public string Beschreibung
        {
            get { return InternesItem.sBeschreibung; }
            set { InternesItem.sBeschreibung = RemoveCEscapeCharsExceptNewLine(value, 255); RaisePropertyChanged(nameof(Beschreibung)); }
        }

        public string Bemerkung
        {
            get { return InternesItem.sBemerkung; }
            set { InternesItem.sBemerkung = RemoveCEscapeCharsExceptNewLine(value, 255); RaisePropertyChanged(nameof(Bemerkung)); }
        }

        public bool ErledigungGedruckt
        {
            get { return (InternesItem.lStatus & LIEFREKLA_STATUS.ERLEDIGUNG_GEDRUCKT) != 0; }
            // Sets or clears one bit and keeps the others; e.g. with only GUTSCHRIFT_GEDRUCKT set,
            // setting true gives both bits. Status is raised too, since it exposes the whole bit
            // set.
            set { InternesItem.lStatus = value ? InternesItem.lStatus | LIEFREKLA_STATUS.ERLEDIGUNG_GEDRUCKT : InternesItem.lStatus & ~LIEFREKLA_STATUS.ERLEDIGUNG_GEDRUCKT; RaisePropertyChanged(nameof(ErledigungGedruckt)); RaisePropertyChanged(nameof(Status)); }
        }

        public bool GutschriftGedruckt
        {
            get { return (InternesItem.lStatus & LIEFREKLA_STATUS.GUTSCHRIFT_GEDRUCKT) != 0; }
            set { InternesItem.lStatus = value ? InternesItem.lStatus | LIEFREKLA_STATUS.GUTSCHRIFT_GEDRUCKT : InternesItem.lStatus & ~LIEFREKLA_STATUS.GUTSCHRIFT_GEDRUCKT; RaisePropertyChanged(nameof(GutschriftGedruckt)); RaisePropertyChanged(nameof(Status)); }
        }

        public bool RechnungAnLieferantenGedruckt
        {
            get { return (InternesItem.lStatus & LIEFREKLA_STATUS.RECHNUNG_AN_LIEFERANT_GEDRUCKT) != 0; }
            set { InternesItem.lStatus = value ? InternesItem.lStatus | LIEFREKLA_STATUS.RECHNUNG_AN_LIEFERANT_GEDRUCKT : InternesItem.lStatus & ~LIEFREKLA_STATUS.RECHNUNG_AN_LIEFERANT_GEDRUCKT; RaisePropertyChanged(nameof(RechnungAnLieferantenGedruckt)); RaisePropertyChanged(nameof(Status)); }
        }

        public bool ReklaGebuehr
        {
            get { return (InternesItem.lStatus & LIEFREKLA_STATUS.REKLAMATIONSGEBUEHR) != 0; }
            // The flag and the amount Reklamationsgebuehr are stored separately; neither setter
            // changes the other.
            set { InternesItem.lStatus = value ? InternesItem.lStatus | LIEFREKLA_STATUS.REKLAMATIONSGEBUEHR : InternesItem.lStatus & ~LIEFREKLA_STATUS.REKLAMATIONSGEBUEHR; RaisePropertyChanged(nameof(ReklaGebuehr)); RaisePropertyChanged(nameof(Status)); }
        }

        public bool ReklaGebuehrGedruckt
        {
            get { return (InternesItem.lStatus & LIEFREKLA_STATUS.REKLAMATIONSGEBUEHR_GEDRUCKT) != 0; }
            // A bit of its own, so the fee can be marked without its printout and the other way
            // round.
            set { InternesItem.lStatus = value ? InternesItem.lStatus | LIEFREKLA_STATUS.REKLAMATIONSGEBUEHR_GEDRUCKT : InternesItem.lStatus & ~LIEFREKLA_STATUS.REKLAMATIONSGEBUEHR_GEDRUCKT; RaisePropertyChanged(nameof(ReklaGebuehrGedruckt)); RaisePropertyChanged(nameof(Status)); }
        }

        public LIEFREKLA_STATUS Status
        {
            get { return InternesItem.lStatus; }
            // Replaces all bits at once and raises only Status, not the single flag properties
            // above.
            set { InternesItem.lStatus = value; RaisePropertyChanged(nameof(Status)); }
        }

        public LIEFREKLA_KUNDENSTATUS KundenReklamationsStatus
        {
            // The three state enums and the callback request are stored as given, without checking
            // for defined values.
            get { return InternesItem.iKundenstatus; }
            set { InternesItem.iKundenstatus = value; RaisePropertyChanged(nameof(KundenReklamationsStatus)); }
        }

        public LIEFREKLA_LIEFERANTSTATUS LieferantenReklamationsStatus
        {
            get { return InternesItem.iLieferantenstatus; }
            set { InternesItem.iLieferantenstatus = value; RaisePropertyChanged(nameof(LieferantenReklamationsStatus)); }
        }

        public LIEFREKLA_RMABITTE RMABitte
        {
            get { return InternesItem.iRMABitte; }
            set { InternesItem.iRMABitte = value; RaisePropertyChanged(nameof(RMABitte)); }
        }

        public REPARATUR_RUECKINFO Rueckrufanforderung
        {
            get { return InternesItem.iRueckruf; }
            set { InternesItem.iRueckruf = value; RaisePropertyChanged(nameof(Rueckrufanforderung)); }
        }

        public short Annahmefiliale
        {
            // Intake stamp: branch and employee numbers as short, time as Datum.
            get { return InternesItem.angenommen_in_filiale; }
            set { InternesItem.angenommen_in_filiale = value; RaisePropertyChanged(nameof(Annahmefiliale)); }
        }

        public short AngenommenVonMitarbeiter
        {
            get { return InternesItem.angenommen_von_mitarbeiter; }
            set { InternesItem.angenommen_von_mitarbeiter = value; RaisePropertyChanged(nameof(AngenommenVonMitarbeiter)); }
        }

        public DateTime Annahmezeitpunkt
        {
            get { return InternesItem.angenommen_zeitpunkt; }
            // As with every DateTime here, the value is stored through an explicit conversion to
            // Datum, and the getter returns what Datum kept.
            set { InternesItem.angenommen_zeitpunkt = (Datum)value; RaisePropertyChanged(nameof(Annahmezeitpunkt)); }
        }

        public DateTime KaufDatum
        {
            get { return InternesItem.kaufdatum; }
            // Purchase and completion dates are stored the same way as the intake time.
            set { InternesItem.kaufdatum = (Datum)value; RaisePropertyChanged(nameof(KaufDatum)); }
        }

        public DateTime Fertigstellungsdatum
        {
            get { return InternesItem.fertigstellungsdatum; }
            set { InternesItem.fertigstellungsdatum = (Datum)value; RaisePropertyChanged(nameof(Fertigstellungsdatum)); }
        }

        public decimal Einkaufspreis
        {
            // Stored in cents: the getter divides by 100m, so 1999 cents reads as 19.99.
            get { return InternesItem.lEinkaufspreis / 100m; }
            // The setter truncates toward zero at the cent: 12.345 gives 1234.5 and stores 1234,
            // -1.239 stores -123; amounts above 21474836.47 make the decimal-to-int cast throw
            // OverflowException.
            set { InternesItem.lEinkaufspreis = (int)(value * 100); RaisePropertyChanged(nameof(Einkaufspreis)); }
        }

        public decimal Verkaufspreis
        {
            get { return InternesItem.lVerkaufspreis / 100m; }
            // Same cent conversion as Einkaufspreis; e.g. 49.999 stores 4999 and reads back 49.99.
            set { InternesItem.lVerkaufspreis = (int)(value * 100); RaisePropertyChanged(nameof(Verkaufspreis)); }
        }

        public decimal Anzahlung
        {
            get { return InternesItem.lAnzahlung / 100m; }
            // The deposit uses the same cent conversion and truncation.
            set { InternesItem.lAnzahlung = (int)(value * 100); RaisePropertyChanged(nameof(Anzahlung)); }
        }

        public decimal Reklamationsgebuehr
        {
            get { return InternesItem.lReklagebuehr / 100m; }
            // The fee uses the same cent conversion; it is independent of the ReklaGebuehr flag.
            set { InternesItem.lReklagebuehr = (int)(value * 100); RaisePropertyChanged(nameof(Reklamationsgebuehr)); }
        }

        public short KundenerledigungDruckfiliale
        {
            // Print stamp of the customer settlement; the following groups repeat branch, employee
            // and time for credit note, supplier claim, supplier invoice, reminder and RMA
            // request.
            get { return InternesItem.kundenerledigung_filiale; }
            set { InternesItem.kundenerledigung_filiale = value; RaisePropertyChanged(nameof(KundenerledigungDruckfiliale)); }
        }

        public short KundenerledigungGedrucktVonMitarbeiter
        {
            get { return InternesItem.kundenerledigung_mitarbeiter; }
            set { InternesItem.kundenerledigung_mitarbeiter = value; RaisePropertyChanged(nameof(KundenerledigungGedrucktVonMitarbeiter)); }
        }

        public DateTime KundenerledigungGedrucktZeitpunkt
        {
            get { return InternesItem.kundenerledigung_zeitpunkt; }
            // Each stamp is three separate properties, each raising only its own PropertyChanged.
            set { InternesItem.kundenerledigung_zeitpunkt = (Datum)value; RaisePropertyChanged(nameof(KundenerledigungGedrucktZeitpunkt)); }
        }

        public short KundenGutschriftGedrucktInFiliale
        {
            get { return InternesItem.kundengutschrift_filiale; }
            set { InternesItem.kundengutschrift_filiale = value; RaisePropertyChanged(nameof(KundenGutschriftGedrucktInFiliale)); }
        }

        public short KundenGutschriftGedrucktVonMitarbeiter
        {
            get { return InternesItem.kundengutschrift_mitarbeiter; }
            set { InternesItem.kundengutschrift_mitarbeiter = value; RaisePropertyChanged(nameof(KundenGutschriftGedrucktVonMitarbeiter)); }
        }

        public DateTime KundengrutschiftGedrucktZeitpunkt
        {
            get { return InternesItem.kundengutschrift_zeitpunkt; }
            set { InternesItem.kundengutschrift_zeitpunkt = (Datum)value; RaisePropertyChanged(nameof(KundengrutschiftGedrucktZeitpunkt)); }
        }

        public short LieferantenreklamationGedrucktInFiliale
        {
            get { return InternesItem.lieferantenrekla_filiale; }
            // Supplier claim stamp; these setters only store values and do not touch any printed
            // flag in Status.
            set { InternesItem.lieferantenrekla_filiale = value; RaisePropertyChanged(nameof(LieferantenreklamationGedrucktInFiliale)); }
        }

        public short LieferantenreklamationGedrucktVonMitarbeiter
        {
            get { return InternesItem.lieferantenrekla_mitarbeiter; }
            set { InternesItem.lieferantenrekla_mitarbeiter = value; RaisePropertyChanged(nameof(LieferantenreklamationGedrucktVonMitarbeiter)); }
        }

        public DateTime LieferantenreklamationGedrucktZeitpunkt
        {
            get { return InternesItem.lieferantenrekla_zeitpunkt; }
            set { InternesItem.lieferantenrekla_zeitpunkt = (Datum)value; RaisePropertyChanged(nameof(LieferantenreklamationGedrucktZeitpunkt)); }
        }

        public short LieferantenrechnungGedrucktInFiliale
        {
            get { return InternesItem.lieferantenrechnung_filiale; }
            // Supplier invoice stamp; its printed flag RechnungAnLieferantenGedruckt is left
            // unchanged by these setters.
            set { InternesItem.lieferantenrechnung_filiale = value; RaisePropertyChanged(nameof(LieferantenrechnungGedrucktInFiliale)); }
        }

        public short LieferantenrechnungGedrucktVonMitarbeiter
        {
            get { return InternesItem.lieferantenrechnung_mitarbeiter; }
            set { InternesItem.lieferantenrechnung_mitarbeiter = value; RaisePropertyChanged(nameof(LieferantenrechnungGedrucktVonMitarbeiter)); }
        }

        public DateTime LieferantenrechnungGedrucktZeitpunkt
        {
            get { return InternesItem.lieferantenrechnung_zeitpunkt; }
            set { InternesItem.lieferantenrechnung_zeitpunkt = (Datum)value; RaisePropertyChanged(nameof(LieferantenrechnungGedrucktZeitpunkt)); }
        }

        public short MahnungGedrucktInFiliale
        {
            get { return InternesItem.mahnung_filiale; }
            // Reminder stamp; no printed flag for it is exposed among the Status properties.
            set { InternesItem.mahnung_filiale = value; RaisePropertyChanged(nameof(MahnungGedrucktInFiliale)); }
        }

        public short MahnungGedrucktVonMitarbeiter
        {
            get { return InternesItem.mahnung_mitarbeiter; }
            set { InternesItem.mahnung_mitarbeiter = value; RaisePropertyChanged(nameof(MahnungGedrucktVonMitarbeiter)); }
        }

        public DateTime MahnungGedrucktZeitpunkt
        {
            get { return InternesItem.mahnung_zeitpunkt; }
            set { InternesItem.mahnung_zeitpunkt = (Datum)value; RaisePropertyChanged(nameof(MahnungGedrucktZeitpunkt)); }
        }

        public short RMAAnforderungGedrucktInFiliale
        {
            get { return InternesItem.rmaanforderung_filiale; }
            // RMA request stamp, likewise without a printed flag property.
            set { InternesItem.rmaanforderung_filiale = value; RaisePropertyChanged(nameof(RMAAnforderungGedrucktInFiliale)); }
        }

        public short RMAAnforderungGedrucktVonMitarbeiter
        {
            get { return InternesItem.rmaanforderung_mitarbeiter; }
            set { InternesItem.rmaanforderung_mitarbeiter = value; RaisePropertyChanged(nameof(RMAAnforderungGedrucktVonMitarbeiter)); }
        }

        public DateTime RMAAnforderungGedrucktZeitpunkt
        {
            get { return InternesItem.rmaanforderung_zeitpunkt; }
            set { InternesItem.rmaanforderung_zeitpunkt = (Datum)value; RaisePropertyChanged(nameof(RMAAnforderungGedrucktZeitpunkt)); }
        }

        /// <summary>
        /// Texts may hold line breaks; other characters that disturb the engine are dropped.
        /// </summary>
        private string RemoveCEscapeCharsExceptNewLine(string value, int maxLength)
            => ClampStringLength(RemoveInvalidChars(value, c => c == '\r' || c == '\n' || (c > 31 && c != '"' && c != '%')), maxLength);
    }
}
