/*
 * Edits a KUNDE struct through bindable properties and builds a printable address block from them.
 * Text setters limit values through PrepareString, the date setter converts to Datum and the
 * in-use setter sets or clears one flag bit, each raising PropertyChanged. The address block lives
 * in a field of its own outside the struct, so it is not part of the stored record.
 */
using System;

namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// A customer (<see cref="KUNDE"/>) for editing and for address fields.
    /// </summary>
    public class Kunde : InfomanStructWrapper<KUNDE>
    {
        /// <summary>
        /// Only changed through Adressfeld or AdressfeldGenerieren; it starts as null.
        /// </summary>
        private string _Adressfeld;

        public Kunde()
        {
        }

        public Kunde(KUNDE k, int nummer) : base(k, nummer)
        {
        }

        public string Anrede
        {
            get { return InternesItem.anrede; }
            set { InternesItem.anrede = PrepareString(value, 15); RaisePropertyChanged(nameof(Anrede)); }
        }

        public string Titel
        {
            get { return InternesItem.titel; }
            set { InternesItem.titel = PrepareString(value, 31); RaisePropertyChanged(nameof(Titel)); }
        }

        public string Vorname
        {
            get { return InternesItem.vorname; }
            set { InternesItem.vorname = PrepareString(value, 47); RaisePropertyChanged(nameof(Vorname)); }
        }

        public string Name
        {
            get { return InternesItem.name; }
            set { InternesItem.name = PrepareString(value, 47); RaisePropertyChanged(nameof(Name)); }
        }

        public string Strasse
        {
            get { return InternesItem.strasse; }
            set { InternesItem.strasse = PrepareString(value, 47); RaisePropertyChanged(nameof(Strasse)); }
        }

        public string Land
        {
            get { return InternesItem.land; }
            set { InternesItem.land = PrepareString(value, 7); RaisePropertyChanged(nameof(Land)); }
        }

        public string PLZ
        {
            get { return InternesItem.postleitzahl; }
            set { InternesItem.postleitzahl = PrepareString(value, 9); RaisePropertyChanged(nameof(PLZ)); }
        }

        public string Ort
        {
            get { return InternesItem.ort; }
            set { InternesItem.ort = PrepareString(value, 47); RaisePropertyChanged(nameof(Ort)); }
        }

        /// <summary>
        /// Maps to the private phone field telefonprivat, the only phone field exposed by this
        /// class.
        /// </summary>
        public string Telefon
        {
            get { return InternesItem.telefonprivat; }
            set { InternesItem.telefonprivat = PrepareString(value, 31); RaisePropertyChanged(nameof(Telefon)); }
        }

        public DateTime Aufnahmetag
        {
            get { return InternesItem.aufnahmetag; }
            // The DateTime is converted to the struct's Datum type on store, and the getter
            // returns only what Datum kept.
            set { InternesItem.aufnahmetag = (Datum)value; RaisePropertyChanged(nameof(Aufnahmetag)); }
        }

        public bool KundeBenutzt
        {
            get { return (InternesItem.flags & KUNDE_FLAGS.KUNDE_BENUTZT) != 0; }
            set
            {
                // Only the KUNDE_BENUTZT bit changes: with flags = other | KUNDE_BENUTZT, setting
                // false leaves just other, and setting true on other adds the bit back.
                InternesItem.flags = value ? InternesItem.flags | KUNDE_FLAGS.KUNDE_BENUTZT : InternesItem.flags & ~KUNDE_FLAGS.KUNDE_BENUTZT;
                RaisePropertyChanged(nameof(KundeBenutzt));
            }
        }

        /// <summary>
        /// The address block for letters and labels (not stored in the record).
        /// </summary>
        public string Adressfeld
        {
            get { return _Adressfeld; }
            set { _Adressfeld = value; RaisePropertyChanged(nameof(Adressfeld)); }
        }

        /// <summary>
        /// Builds <see cref="Adressfeld"/>: salutation, first and last name, street, country postcode town and, when asked, the phone number.
        /// </summary>
        public void AdressfeldGenerieren(bool mitTelefon)
        {
            // Four lines joined with Environment.NewLine; null parts concatenate as empty, so an
            // empty Land with PLZ 12345 and Ort X gives the last line " 12345 X" with a leading
            // space.
            var adresse = Anrede + Environment.NewLine
                + Vorname + " " + Name + Environment.NewLine
                + Strasse + Environment.NewLine
                + Land + " " + PLZ + " " + Ort;
            // The phone line is added only when asked for and Telefon holds more than whitespace,
            // so no blank trailing line appears.
            if (mitTelefon && !string.IsNullOrWhiteSpace(Telefon))
                adresse += Environment.NewLine + Telefon;
            Adressfeld = adresse;
        }
    }
}
