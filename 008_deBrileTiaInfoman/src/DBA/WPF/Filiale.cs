/*
 * Edits a FILIALE struct through bindable properties. Each getter reads the struct field directly;
 * each setter runs the value through PrepareString with a per-field limit, stores the result and
 * then raises PropertyChanged with the property's own name, so a bound control shows what was
 * stored rather than what was typed. The limits used are 7, 9, 15, 31, 47, 63, 127 and 255. As the
 * public properties form the export columns, renaming, adding or removing one changes the export.
 */
namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// A branch address (<see cref="FILIALE"/>); its public properties are the columns of the branch export.
    /// </summary>
    public class Filiale : InfomanStructWrapper<FILIALE>
    {
        public Filiale()
        {
        }

        public Filiale(FILIALE f, int nummer) : base(f, nummer)
        {
        }

        /// <summary>
        /// Backed by the struct field name; limit 63, as for EMail and Ansprechpartner.
        /// </summary>
        public string Filialname
        {
            get { return InternesItem.name; }
            set { InternesItem.name = PrepareString(value, 63); RaisePropertyChanged(nameof(Filialname)); }
        }

        public string Strasse
        {
            get { return InternesItem.strasse; }
            set { InternesItem.strasse = PrepareString(value, 47); RaisePropertyChanged(nameof(Strasse)); }
        }

        /// <summary>
        /// Postcode is text with limit 9, the same limit Kunde and Kundengruppe use for their
        /// postcodes.
        /// </summary>
        public string PLZ
        {
            get { return InternesItem.plz; }
            set { InternesItem.plz = PrepareString(value, 9); RaisePropertyChanged(nameof(PLZ)); }
        }

        public string Ort
        {
            get { return InternesItem.ort; }
            set { InternesItem.ort = PrepareString(value, 47); RaisePropertyChanged(nameof(Ort)); }
        }

        /// <summary>
        /// Telefon and Fax share limit 31.
        /// </summary>
        public string Telefon
        {
            get { return InternesItem.telefon; }
            set { InternesItem.telefon = PrepareString(value, 31); RaisePropertyChanged(nameof(Telefon)); }
        }

        public string Fax
        {
            get { return InternesItem.fax; }
            set { InternesItem.fax = PrepareString(value, 31); RaisePropertyChanged(nameof(Fax)); }
        }

        public string EMail
        {
            get { return InternesItem.email; }
            set { InternesItem.email = PrepareString(value, 63); RaisePropertyChanged(nameof(EMail)); }
        }

        /// <summary>
        /// Opening hours take the largest limit, 255, as do SonderOeffnungszeiten, URLLogo, URLBild
        /// and both directions fields.
        /// </summary>
        public string Oeffnungszeiten
        {
            get { return InternesItem.oeffnungszeiten; }
            set { InternesItem.oeffnungszeiten = PrepareString(value, 255); RaisePropertyChanged(nameof(Oeffnungszeiten)); }
        }

        /// <summary>
        /// Limit 127, half the 255 of URLLogo and URLBild.
        /// </summary>
        public string Webseite
        {
            get { return InternesItem.webseite; }
            set { InternesItem.webseite = PrepareString(value, 127); RaisePropertyChanged(nameof(Webseite)); }
        }

        /// <summary>
        /// Coordinates are stored as text with limit 15 and are not parsed or range-checked here.
        /// </summary>
        public string GEOPosLaenge
        {
            get { return InternesItem.geoposlaenge; }
            set { InternesItem.geoposlaenge = PrepareString(value, 15); RaisePropertyChanged(nameof(GEOPosLaenge)); }
        }

        public string GEOPosBreite
        {
            get { return InternesItem.geoposbreite; }
            set { InternesItem.geoposbreite = PrepareString(value, 15); RaisePropertyChanged(nameof(GEOPosBreite)); }
        }

        public string SonderOeffnungszeiten
        {
            get { return InternesItem.sonderoeffnungszeiten; }
            set { InternesItem.sonderoeffnungszeiten = PrepareString(value, 255); RaisePropertyChanged(nameof(SonderOeffnungszeiten)); }
        }

        /// <summary>
        /// Currency code with limit 7, the same limit Filialwerte uses for its Waehrung.
        /// </summary>
        public string Waehrung
        {
            get { return InternesItem.waehrung; }
            set { InternesItem.waehrung = PrepareString(value, 7); RaisePropertyChanged(nameof(Waehrung)); }
        }

        public string URLLogo
        {
            get { return InternesItem.urllogo; }
            set { InternesItem.urllogo = PrepareString(value, 255); RaisePropertyChanged(nameof(URLLogo)); }
        }

        public string URLBild
        {
            get { return InternesItem.urlbild; }
            set { InternesItem.urlbild = PrepareString(value, 255); RaisePropertyChanged(nameof(URLBild)); }
        }

        /// <summary>
        /// A text note with limit 127, not the 31 of Telefon.
        /// </summary>
        public string HinweisTelefon
        {
            get { return InternesItem.hinweistelefon; }
            set { InternesItem.hinweistelefon = PrepareString(value, 127); RaisePropertyChanged(nameof(HinweisTelefon)); }
        }

        public string Parkmoeglichkeiten
        {
            get { return InternesItem.parkmoeglichkeiten; }
            set { InternesItem.parkmoeglichkeiten = PrepareString(value, 127); RaisePropertyChanged(nameof(Parkmoeglichkeiten)); }
        }

        public string AnfahrtPKW
        {
            get { return InternesItem.anfahrtpkw; }
            set { InternesItem.anfahrtpkw = PrepareString(value, 255); RaisePropertyChanged(nameof(AnfahrtPKW)); }
        }

        /// <summary>
        /// Stored in the shorter struct field anfahrtoevm; the long property name is what appears
        /// as the export column.
        /// </summary>
        public string AnfahrtOeffentlicheVerkehrsmittel
        {
            get { return InternesItem.anfahrtoevm; }
            set { InternesItem.anfahrtoevm = PrepareString(value, 255); RaisePropertyChanged(nameof(AnfahrtOeffentlicheVerkehrsmittel)); }
        }

        public string Lieferservice
        {
            get { return InternesItem.lieferservice; }
            set { InternesItem.lieferservice = PrepareString(value, 127); RaisePropertyChanged(nameof(Lieferservice)); }
        }

        public string Montageservice
        {
            get { return InternesItem.montageservice; }
            set { InternesItem.montageservice = PrepareString(value, 127); RaisePropertyChanged(nameof(Montageservice)); }
        }

        public string Zahlungsarten
        {
            get { return InternesItem.zahlungsarten; }
            set { InternesItem.zahlungsarten = PrepareString(value, 127); RaisePropertyChanged(nameof(Zahlungsarten)); }
        }

        public string Ansprechpartner
        {
            get { return InternesItem.ansprechpartner; }
            set { InternesItem.ansprechpartner = PrepareString(value, 63); RaisePropertyChanged(nameof(Ansprechpartner)); }
        }

        /// <summary>
        /// Limit 127, like the other service texts Lieferservice, Montageservice and Zahlungsarten.
        /// </summary>
        public string ClickCollect
        {
            get { return InternesItem.clickcollect; }
            set { InternesItem.clickcollect = PrepareString(value, 127); RaisePropertyChanged(nameof(ClickCollect)); }
        }
    }
}
