/*
 * Exposes a supplier record held as a LIEFERANT struct through bindable properties. Each getter
 * reads a field of InternesItem, and each setter writes that field back and then raises a change
 * notification under the property's own name. Text setters pass the value and a per-field length
 * number through PrepareString or ClampStringLength before storing it. Flags are kept as short 0/1
 * values, the cash discount and two amounts as integer hundredths, and day counts as shorts, so
 * those properties convert in both directions. List properties wrap the struct's arrays in a
 * StructListe whose callback stores edits back as a new array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// A supplier (<see cref="LIEFERANT"/>) for editing, export and print. Amounts in currency units, rates in percent.
    /// </summary>
    public class Lieferant : InfomanStructWrapper<LIEFERANT>
    {
        /// <summary>
        /// Creates a wrapper without passing a struct, so what InternesItem holds at first is up to
        /// the base class.
        /// </summary>
        public Lieferant()
        {
        }

        /// <summary>
        /// Hands the given struct and its number unchanged to the base constructor.
        /// </summary>
        public Lieferant(LIEFERANT l, int nummer) : base(l, nummer)
        {
        }

        public string Firmenname
        {
            get { return InternesItem.firma_name; }
            // The number handed to PrepareString varies by field: 63 here, 47 or 31 for most
            // others, and 7 for Land. The notification fires only after the store, so bound views
            // read the already processed text.
            set { InternesItem.firma_name = PrepareString(value, 63); RaisePropertyChanged(nameof(Firmenname)); }
        }

        public string Ansprechpartner
        {
            get { return InternesItem.firma_ap; }
            set { InternesItem.firma_ap = PrepareString(value, 47); RaisePropertyChanged(nameof(Ansprechpartner)); }
        }

        public string Strasse
        {
            get { return InternesItem.firma_strasse; }
            set { InternesItem.firma_strasse = PrepareString(value, 47); RaisePropertyChanged(nameof(Strasse)); }
        }

        public string Land
        {
            get { return InternesItem.firma_land; }
            // Land gets the smallest limit in this class, 7.
            set { InternesItem.firma_land = PrepareString(value, 7); RaisePropertyChanged(nameof(Land)); }
        }

        public string PLZ
        {
            get { return InternesItem.firma_plz; }
            set { InternesItem.firma_plz = PrepareString(value, 9); RaisePropertyChanged(nameof(PLZ)); }
        }

        public string Ort
        {
            get { return InternesItem.firma_ort; }
            set { InternesItem.firma_ort = PrepareString(value, 47); RaisePropertyChanged(nameof(Ort)); }
        }

        public string Telefon1
        {
            get { return InternesItem.firma_tel1; }
            set { InternesItem.firma_tel1 = PrepareString(value, 31); RaisePropertyChanged(nameof(Telefon1)); }
        }

        public string Telefon2
        {
            get { return InternesItem.firma_tel2; }
            set { InternesItem.firma_tel2 = PrepareString(value, 31); RaisePropertyChanged(nameof(Telefon2)); }
        }

        public string Fax1
        {
            get { return InternesItem.firma_fax1; }
            set { InternesItem.firma_fax1 = PrepareString(value, 31); RaisePropertyChanged(nameof(Fax1)); }
        }

        public string Fax2
        {
            get { return InternesItem.firma_fax2; }
            set { InternesItem.firma_fax2 = PrepareString(value, 31); RaisePropertyChanged(nameof(Fax2)); }
        }

        public string Faxnummer
        {
            get { return InternesItem.firma_faxnummer; }
            set { InternesItem.firma_faxnummer = PrepareString(value, 31); RaisePropertyChanged(nameof(Faxnummer)); }
        }

        public string Handynummer
        {
            get { return InternesItem.firma_handy; }
            set { InternesItem.firma_handy = PrepareString(value, 31); RaisePropertyChanged(nameof(Handynummer)); }
        }

        public string EMail
        {
            get { return InternesItem.firma_email; }
            set { InternesItem.firma_email = PrepareString(value, 63); RaisePropertyChanged(nameof(EMail)); }
        }

        public string Webseite
        {
            get { return InternesItem.firma_webseite; }
            set { InternesItem.firma_webseite = PrepareString(value, 63); RaisePropertyChanged(nameof(Webseite)); }
        }

        public string Vertretername
        {
            get { return InternesItem.vertreter_name; }
            set { InternesItem.vertreter_name = PrepareString(value, 63); RaisePropertyChanged(nameof(Vertretername)); }
        }

        public string Vertreteradresse
        {
            get { return InternesItem.vertreter_adresse; }
            // Unlike most text fields, the three long address fields go through ClampStringLength
            // with 255 instead of PrepareString, and Konditionen does the same with 127.
            set { InternesItem.vertreter_adresse = ClampStringLength(value, 255); RaisePropertyChanged(nameof(Vertreteradresse)); }
        }

        public string VertreterTelefon
        {
            get { return InternesItem.vertreter_tel; }
            set { InternesItem.vertreter_tel = PrepareString(value, 31); RaisePropertyChanged(nameof(VertreterTelefon)); }
        }

        public string VertreterFax
        {
            get { return InternesItem.vertreter_fax; }
            set { InternesItem.vertreter_fax = PrepareString(value, 31); RaisePropertyChanged(nameof(VertreterFax)); }
        }

        public string VertreterEmail
        {
            get { return InternesItem.vertreter_email; }
            set { InternesItem.vertreter_email = PrepareString(value, 63); RaisePropertyChanged(nameof(VertreterEmail)); }
        }

        public string VertreterHandy
        {
            get { return InternesItem.vertreter_handy; }
            set { InternesItem.vertreter_handy = PrepareString(value, 31); RaisePropertyChanged(nameof(VertreterHandy)); }
        }

        /// <summary>
        /// The property is spelled VertereterWebseite, and nameof sends exactly that spelling in
        /// the notification, so bindings must use the name as it stands.
        /// </summary>
        public string VertereterWebseite
        {
            get { return InternesItem.vertreter_webseite; }
            set { InternesItem.vertreter_webseite = PrepareString(value, 63); RaisePropertyChanged(nameof(VertereterWebseite)); }
        }

        public string Bestelladresse
        {
            get { return InternesItem.firma_bestelladresse; }
            set { InternesItem.firma_bestelladresse = ClampStringLength(value, 255); RaisePropertyChanged(nameof(Bestelladresse)); }
        }

        public string BestellAP
        {
            get { return InternesItem.firma_bestellap; }
            set { InternesItem.firma_bestellap = PrepareString(value, 47); RaisePropertyChanged(nameof(BestellAP)); }
        }

        public string BestellTelefon
        {
            get { return InternesItem.firma_bestelltel; }
            set { InternesItem.firma_bestelltel = PrepareString(value, 31); RaisePropertyChanged(nameof(BestellTelefon)); }
        }

        public string BestellFax
        {
            get { return InternesItem.firma_bestellfax; }
            set { InternesItem.firma_bestellfax = PrepareString(value, 31); RaisePropertyChanged(nameof(BestellFax)); }
        }

        public string BestellEMail
        {
            get { return InternesItem.firma_bestellemail; }
            set { InternesItem.firma_bestellemail = PrepareString(value, 63); RaisePropertyChanged(nameof(BestellEMail)); }
        }

        public string BestellWebseite
        {
            get { return InternesItem.firma_bestellwebseite; }
            set { InternesItem.firma_bestellwebseite = PrepareString(value, 63); RaisePropertyChanged(nameof(BestellWebseite)); }
        }

        public string Reklamap
        {
            get { return InternesItem.firma_reklamap; }
            set { InternesItem.firma_reklamap = PrepareString(value, 63); RaisePropertyChanged(nameof(Reklamap)); }
        }

        public string Reklamationsadresse
        {
            get { return InternesItem.firma_reklamationsadresse; }
            set { InternesItem.firma_reklamationsadresse = ClampStringLength(value, 255); RaisePropertyChanged(nameof(Reklamationsadresse)); }
        }

        public string ReklaTelefon
        {
            get { return InternesItem.firma_reklamtel; }
            // The complaint phone and fax numbers get a limit of 19, not the 31 used by the other
            // phone and fax fields.
            set { InternesItem.firma_reklamtel = PrepareString(value, 19); RaisePropertyChanged(nameof(ReklaTelefon)); }
        }

        public string ReklaFax
        {
            get { return InternesItem.firma_reklamfax; }
            set { InternesItem.firma_reklamfax = PrepareString(value, 19); RaisePropertyChanged(nameof(ReklaFax)); }
        }

        public string ReklamationsEMail
        {
            get { return InternesItem.firma_reklamemail; }
            // The complaint e-mail and the return form get 127, which is larger than the 63 used
            // by the other e-mail and web fields.
            set { InternesItem.firma_reklamemail = PrepareString(value, 127); RaisePropertyChanged(nameof(ReklamationsEMail)); }
        }

        public string ReklamRetourenformular
        {
            get { return InternesItem.firma_reklamretourenformular; }
            set { InternesItem.firma_reklamretourenformular = PrepareString(value, 127); RaisePropertyChanged(nameof(ReklamRetourenformular)); }
        }

        public string FesteRMANummer
        {
            get { return InternesItem.firma_festermanummer; }
            set { InternesItem.firma_festermanummer = PrepareString(value, 11); RaisePropertyChanged(nameof(FesteRMANummer)); }
        }

        public string Bankleitzahl
        {
            get { return InternesItem.bankleitzahl; }
            set { InternesItem.bankleitzahl = PrepareString(value, 11); RaisePropertyChanged(nameof(Bankleitzahl)); }
        }

        public string Bankname
        {
            get { return InternesItem.bankname; }
            set { InternesItem.bankname = PrepareString(value, 47); RaisePropertyChanged(nameof(Bankname)); }
        }

        public string Kontonummer
        {
            get { return InternesItem.kontonummer; }
            set { InternesItem.kontonummer = PrepareString(value, 35); RaisePropertyChanged(nameof(Kontonummer)); }
        }

        public string FibuKonto
        {
            get { return InternesItem.fibukonto; }
            set { InternesItem.fibukonto = PrepareString(value, 15); RaisePropertyChanged(nameof(FibuKonto)); }
        }

        public string UStID
        {
            get { return InternesItem.ustid; }
            set { InternesItem.ustid = PrepareString(value, 19); RaisePropertyChanged(nameof(UStID)); }
        }

        public string Konditionen
        {
            get { return InternesItem.konditionen; }
            set { InternesItem.konditionen = ClampStringLength(value, 127); RaisePropertyChanged(nameof(Konditionen)); }
        }

        public bool RMAErforderlich
        {
            // Any nonzero short reads as true, but the setter only ever writes 1 or 0. A stored 2
            // therefore becomes 1 after a round trip through this property.
            get { return InternesItem.firma_rmaerforderlich != 0; }
            set { InternesItem.firma_rmaerforderlich = (short)(value ? 1 : 0); RaisePropertyChanged(nameof(RMAErforderlich)); }
        }

        public bool UnfreiSemdem
        {
            get { return InternesItem.firma_unfreisenden != 0; }
            // Uses the same 0/1 encoding as RMAErforderlich; the property name stays UnfreiSemdem
            // as spelled.
            set { InternesItem.firma_unfreisenden = (short)(value ? 1 : 0); RaisePropertyChanged(nameof(UnfreiSemdem)); }
        }

        public bool Umsatzsteuerfrei
        {
            get { return InternesItem.umsatzsteuerfrei != 0; }
            set { InternesItem.umsatzsteuerfrei = (short)(value ? 1 : 0); RaisePropertyChanged(nameof(Umsatzsteuerfrei)); }
        }

        public bool NurEANWare
        {
            get { return InternesItem.nureanware != 0; }
            set { InternesItem.nureanware = (short)(value ? 1 : 0); RaisePropertyChanged(nameof(NurEANWare)); }
        }

        public LIEFERANT_TYP LieferantTyp
        {
            // The short is cast to LIEFERANT_TYP without a range check, so a stored number with no
            // matching member comes back as an undefined enum value. The setter writes the
            // underlying number back as a short.
            get { return (LIEFERANT_TYP)InternesItem.typ; }
            set { InternesItem.typ = (short)value; RaisePropertyChanged(nameof(LieferantTyp)); }
        }

        public double Skonto
        {
            // Stored as integer hundredths, so 250 reads as 2.5. The setter multiplies by 100 and
            // applies Math.Round, whose default rounds midpoints to even. For example, 2.5 stores
            // 250, and 2.004 gives 200.4, stores 200 and reads back as 2.0.
            get { return InternesItem.skonto / 100.0; }
            set { InternesItem.skonto = (int)Math.Round(value * 100); RaisePropertyChanged(nameof(Skonto)); }
        }

        public int SkontoTage
        {
            get { return InternesItem.skontotage; }
            // The explicit cast to short keeps only the low 16 bits outside a checked context. For
            // example, 70000 is stored as 4464, and that is what a later read returns. The same
            // holds for Nettotage and ValutaTage.
            set { InternesItem.skontotage = (short)value; RaisePropertyChanged(nameof(SkontoTage)); }
        }

        public int Nettotage
        {
            get { return InternesItem.nettotage; }
            set { InternesItem.nettotage = (short)value; RaisePropertyChanged(nameof(Nettotage)); }
        }

        public int ValutaTage
        {
            get { return InternesItem.valutatage; }
            set { InternesItem.valutatage = (short)value; RaisePropertyChanged(nameof(ValutaTage)); }
        }

        public decimal Frachtfreibetrag
        {
            // Stored as integer hundredths, and the getter divides by the decimal 100, so 1999
            // reads exactly as 19.99. The setter's cast truncates toward zero instead of rounding:
            // 12.345 gives 1234.5, stores 1234 and reads back as 12.34. If the hundredfold value
            // lies outside the int range, the cast throws OverflowException.
            get { return InternesItem.frachtfreibetrag / 100m; }
            set { InternesItem.frachtfreibetrag = (int)(value * 100); RaisePropertyChanged(nameof(Frachtfreibetrag)); }
        }

        public decimal Verkaufspraemie
        {
            get { return InternesItem.verkaufspraemie / 100m; }
            // Uses the same hundredths encoding and truncation as Frachtfreibetrag.
            set { InternesItem.verkaufspraemie = (int)(value * 100); RaisePropertyChanged(nameof(Verkaufspraemie)); }
        }

        public int PreEANCode
        {
            get { return InternesItem.preeancode; }
            // Stored as given, with no conversion or limit.
            set { InternesItem.preeancode = value; RaisePropertyChanged(nameof(PreEANCode)); }
        }

        public DateTime Aufnahmetag
        {
            get { return InternesItem.aufnahmetag; }
            // The getter relies on a conversion from Datum to DateTime, and the setter casts
            // explicitly back to Datum. A set followed by a get returns whatever survives that
            // round trip.
            set { InternesItem.aufnahmetag = (Datum)value; RaisePropertyChanged(nameof(Aufnahmetag)); }
        }

        public DateTime LetzteAenderung
        {
            get { return InternesItem.letzteaenderung; }
            set { InternesItem.letzteaenderung = (Datum)value; RaisePropertyChanged(nameof(LetzteAenderung)); }
        }

        public IList<string> Kundennummern
        {
            // Each read builds a new StructListe over the current array. Its callback writes the
            // list back as a fresh array directly into the struct without raising a notification,
            // so only the setter notifies. Assigning null through the setter stores null because
            // of the null-conditional ToArray.
            get { return new StructListe<string>(InternesItem.Kundennummern, l => InternesItem.Kundennummern = l.ToArray()); }
            set { InternesItem.Kundennummern = value?.ToArray(); RaisePropertyChanged(nameof(Kundennummern)); }
        }
        public IList<string> KundennummernBezeichnungen
        {
            // Wraps its array the same way as Kundennummern. The two arrays are stored and
            // replaced independently, so nothing here keeps their lengths equal.
            get { return new StructListe<string>(InternesItem.KundennummernBezeichnungen, l => InternesItem.KundennummernBezeichnungen = l.ToArray()); }
            set { InternesItem.KundennummernBezeichnungen = value?.ToArray(); RaisePropertyChanged(nameof(KundennummernBezeichnungen)); }
        }
        public IList<string> ILNummern
        {
            get { return new StructListe<string>(InternesItem.ILNummern, l => InternesItem.ILNummern = l.ToArray()); }
            set { InternesItem.ILNummern = value?.ToArray(); RaisePropertyChanged(nameof(ILNummern)); }
        }
        /// <summary>
        /// Inventory numbers (stored as texts).
        /// </summary>
        public IList<int> InvNummern
        {
            // Reading parses each stored text, and any entry that is empty or not an integer reads
            // as 0. Writing back turns 0 into an empty string and other numbers into their
            // ToString text. So "42" round-trips, while "abc" or "0" becomes empty text once the
            // list is written back.
            get { return new StructListe<int>(InternesItem.InvNummern.Select(s => int.TryParse(s, out var n) ? n : 0), l => InternesItem.InvNummern = l.Select(n => n == 0 ? string.Empty : n.ToString()).ToArray()); }
            // Applies the same mapping as the list callback, with 0 stored as empty text; a null
            // list stays null.
            set { InternesItem.InvNummern = value?.Select(n => n == 0 ? string.Empty : n.ToString()).ToArray(); RaisePropertyChanged(nameof(InvNummern)); }
        }
    }
}
