/*
 * Bindable wrapper for a REPARATUR repair order. Its text, number, status, price and date
 * properties copy between the struct and callers and announce each change. The record's own repair
 * number becomes the wrapper number at construction. Derived read-only values combine fields for
 * filtering: REP_ALL_KUND_DATA joins the customer number and six address texts with single spaces,
 * and a null text leaves an empty segment. The price is converted between cents and currency
 * units.
 */
using System;

namespace de.BrileTia.Infoman.KassenDB.WPF
{
    /// <summary>
    /// A repair order (<see cref="REPARATUR"/>) for binding, filtering and printing.
    /// </summary>
    public class Reparatur : InfomanStructWrapper<REPARATUR>
    {
        public Reparatur()
        {
        }

        /// <summary>
        /// Uses lReparaturnummer as the wrapper number.
        /// </summary>
        public Reparatur(REPARATUR rep) : base(rep, rep.lReparaturnummer)
        {
        }

        public string Vorname
        {
            get { return InternesItem.sVorname; }
            // The limit passed is 31 for most short texts, 9 for the postcode and 255 for the
            // three long texts.
            set { InternesItem.sVorname = PrepareString(value, 31); RaisePropertyChanged(nameof(Vorname)); }
        }

        public string Name
        {
            get { return InternesItem.sName; }
            set { InternesItem.sName = PrepareString(value, 31); RaisePropertyChanged(nameof(Name)); }
        }

        public string Strasse
        {
            get { return InternesItem.sStrasse; }
            set { InternesItem.sStrasse = PrepareString(value, 31); RaisePropertyChanged(nameof(Strasse)); }
        }

        public string Postleitzahl
        {
            get { return InternesItem.sPostleitzahl; }
            set { InternesItem.sPostleitzahl = PrepareString(value, 9); RaisePropertyChanged(nameof(Postleitzahl)); }
        }

        public string Ort
        {
            get { return InternesItem.sOrt; }
            set { InternesItem.sOrt = PrepareString(value, 31); RaisePropertyChanged(nameof(Ort)); }
        }

        public string Telefon
        {
            get { return InternesItem.sTelefon; }
            set { InternesItem.sTelefon = PrepareString(value, 31); RaisePropertyChanged(nameof(Telefon)); }
        }

        public string Artikelnr
        {
            get { return InternesItem.sArtikelnr; }
            set { InternesItem.sArtikelnr = PrepareString(value, 31); RaisePropertyChanged(nameof(Artikelnr)); }
        }

        public string Warengruppe
        {
            get { return InternesItem.sWarengruppe; }
            set { InternesItem.sWarengruppe = PrepareString(value, 31); RaisePropertyChanged(nameof(Warengruppe)); }
        }

        public string Serie
        {
            get { return InternesItem.sSerie; }
            set { InternesItem.sSerie = PrepareString(value, 31); RaisePropertyChanged(nameof(Serie)); }
        }

        public string Farbe
        {
            get { return InternesItem.sFarbe; }
            set { InternesItem.sFarbe = PrepareString(value, 31); RaisePropertyChanged(nameof(Farbe)); }
        }

        public string HerstellerLieferant
        {
            get { return InternesItem.sHerstellerLieferant; }
            set { InternesItem.sHerstellerLieferant = PrepareString(value, 31); RaisePropertyChanged(nameof(HerstellerLieferant)); }
        }

        public string Verkaufer
        {
            get { return InternesItem.sVerkaufer; }
            set { InternesItem.sVerkaufer = PrepareString(value, 31); RaisePropertyChanged(nameof(Verkaufer)); }
        }

        public string Zusatztext
        {
            get { return InternesItem.sZusatztext; }
            set { InternesItem.sZusatztext = PrepareString(value, 255); RaisePropertyChanged(nameof(Zusatztext)); }
        }

        public string Zustandstext
        {
            get { return InternesItem.sZustandstext; }
            set { InternesItem.sZustandstext = PrepareString(value, 255); RaisePropertyChanged(nameof(Zustandstext)); }
        }

        public string Aenderungstext
        {
            get { return InternesItem.sAenderungstext; }
            set { InternesItem.sAenderungstext = PrepareString(value, 255); RaisePropertyChanged(nameof(Aenderungstext)); }
        }

        public string ZusatzReklanummer
        {
            get { return InternesItem.sZusatzReklanummer; }
            set { InternesItem.sZusatzReklanummer = PrepareString(value, 31); RaisePropertyChanged(nameof(ZusatzReklanummer)); }
        }

        public int Reparaturnummer
        {
            get { return InternesItem.lReparaturnummer; }
            // Writes only the struct field; the wrapper number set at construction stays as it
            // was.
            set { InternesItem.lReparaturnummer = value; RaisePropertyChanged(nameof(Reparaturnummer)); }
        }

        public int Identnr
        {
            get { return InternesItem.lIdentnummer; }
            set { InternesItem.lIdentnummer = value; RaisePropertyChanged(nameof(Identnr)); }
        }

        public int Kundennr
        {
            get { return InternesItem.lKundennummer; }
            set { InternesItem.lKundennummer = value; RaisePropertyChanged(nameof(Kundennr)); }
        }

        public int LieferReklaFiliale
        {
            get { return InternesItem.iLieferReklaFiliale; }
            set { InternesItem.iLieferReklaFiliale = value; RaisePropertyChanged(nameof(LieferReklaFiliale)); }
        }

        public int LieferReklaKasse
        {
            get { return InternesItem.lLieferReklaKasse; }
            set { InternesItem.lLieferReklaKasse = value; RaisePropertyChanged(nameof(LieferReklaKasse)); }
        }

        public REPARATUR_STATUS ReparaturStatus
        {
            // The status also carries the GELOESCHT bit, so a plain read may include it.
            get { return InternesItem.iStatus; }
            set { InternesItem.iStatus = value; RaisePropertyChanged(nameof(ReparaturStatus)); }
        }

        public REPARATURTYP ReparaturTyp
        {
            get { return InternesItem.iTyp; }
            // AN_REKLA_UEBERGEBEN here, or a non-zero lLieferReklaGuid, makes
            // IstAnLieferantenReklauebergeben true.
            set { InternesItem.iTyp = value; RaisePropertyChanged(nameof(ReparaturTyp)); }
        }

        /// <summary>
        /// Price in currency units (stored in cents).
        /// </summary>
        public decimal Preis
        {
            // Cents to units: 1999 becomes 19.99.
            get { return InternesItem.lPreis / 100m; }
            // Units to cents, dropping digits beyond the second decimal: 12.345 gives 1234 and
            // −1.005 gives −100. A value too large for int makes the decimal cast throw
            // OverflowException.
            set { InternesItem.lPreis = (int)(value * 100); RaisePropertyChanged(nameof(Preis)); }
        }

        public DateTime Annahmedatum
        {
            get { return InternesItem.annahmedatum; }
            // A DateTime goes through the explicit conversion to Datum, and the getter relies on
            // Datum converting back to DateTime.
            set { InternesItem.annahmedatum = (Datum)value; RaisePropertyChanged(nameof(Annahmedatum)); }
        }

        public DateTime Fertigstellungsdatum
        {
            get { return InternesItem.fertigstellungsdatum; }
            set { InternesItem.fertigstellungsdatum = (Datum)value; RaisePropertyChanged(nameof(Fertigstellungsdatum)); }
        }

        /// <summary>
        /// An archived repair keeps its status and carries the flag <see cref="REPARATUR_STATUS.GELOESCHT"/>.
        /// </summary>
        public bool ReparaturAufgeloesst
        {
            // Tests only GELOESCHT, so other status bits may be set alongside it.
            get { return (InternesItem.iStatus & REPARATUR_STATUS.GELOESCHT) == REPARATUR_STATUS.GELOESCHT; }
            set
            {
                // Sets or clears only GELOESCHT and keeps the rest of the status. ReparaturStatus
                // is announced too, since it shares the field.
                InternesItem.iStatus = value ? InternesItem.iStatus | REPARATUR_STATUS.GELOESCHT : InternesItem.iStatus & ~REPARATUR_STATUS.GELOESCHT;
                RaisePropertyChanged(nameof(ReparaturAufgeloesst));
                RaisePropertyChanged(nameof(ReparaturStatus));
            }
        }

        /// <summary>
        /// The repair was handed over to a supplier claim (<see cref="ReparaturDBA.PutReklaLink"/>).
        /// </summary>
        public bool IstAnLieferantenReklauebergeben => InternesItem.lLieferReklaGuid != 0 || InternesItem.iTyp == REPARATURTYP.AN_REKLA_UEBERGEBEN;

        /// <summary>
        /// All customer data in one text, for the filter.
        /// </summary>
        public string REP_ALL_KUND_DATA => string.Join(" ", Kundennr, Vorname, Name, Strasse, Postleitzahl, Ort, Telefon);

        /// <summary>
        /// The branch the repair was taken in.
        /// </summary>
        public int GetFilialeFromId() => InternesItem.lUrsprungsFiliale;
    }
}
