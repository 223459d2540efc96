namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    /// <summary>
    /// Field indexes of the supplier printouts, as the forms name them (IPGetObject).
    /// </summary>
    public enum LieferantenAdressEditorDruckVars
    {
        NIX, FIRMENNAME, ANSPRECHPARTNER, STRASSE, LAND, PLZ, ORT, TELEFON1, TELEFON2, FAX1, FAX2, KUNDENNUMMER,
        REKL_ADRESSE, REKL_ANSPRECHPARTNER, REKL_TELEFON, NUMMER, TYP_KURZTEXT, EIGENER_FIRMENNAME, EIGENER_FIRMENSTR,
        EIGENER_FIRMENPLZ, EIGENER_FIRMENORT, FORMTITEL, TELEFONTITEL, FAXTITEL, KUNDENNRTITEL, LIEFANSCHRIFTTITEL,
        REKLANSCHRIFTTITEL, PAKETD_PAKETANZAHL, PAKETD_KUNDENNUMMER, PAKETD_GEWICHT
    }

    /// <summary>
    /// The supplier printouts: 0 prints all suppliers and needs no selected one, the others print the selected supplier.
    /// </summary>
    public enum PrintFormType
    {
        Lieferantenliste = 0,
        Lieferant = 1,
        Paketaufkleber = 2
    }
}
