/*
 * Maps each table to the file name of its DBA file as string constants. Per the record types' own
 * notes, FIADR600 and FILWERTE hold FILIALE and FILIALWERTE records, KUNDEN holds KUNDE, LIEFADRE
 * holds LIEFERANT, KUNDENGRUPPEN holds KUNDGRUPPE, and BESTADR, REKLAADR and VERTADR hold the
 * three kinds of REKLABEST address.
 */
namespace de.BrileTia.Infoman.DBA
{
    public static class DBNames
    {
        /// <summary>
        /// Holds PAKETDIENST records, per that struct's note.
        /// </summary>
        public const string Paketdienste = "PAKETDIENST.DBA";
        public const string Schluessel = "MENGSCHL.DBA";
        public const string EANTeile = "EANTEILE.DBA";
        public const string Teilezusatz = "TEILEZUS.DBA";
        public const string Kundengruppen = "KUNDENGRUPPEN.DBA";
        public const string SeriennummernSortiert = "SERIENSORTER.DBA";
        public const string Seriennummern = "SERIENNUMMERN.DBA";
        public const string Kalkulation = "KALKULAT.DBA";
        public const string MengenEanWaren = "EANWAREN.DBA";
        public const string Filial = "FIADR600.DBA";
        public const string Filialwerte = "FILWERTE.DBA";
        public const string ReklaBestBestellAdresse = "BESTADR.DBA";
        public const string ReklabestReklamationAdresse = "REKLAADR.DBA";
        public const string ReklaBestVertreterAdresse = "VERTADR.DBA";
        public const string Lieferantenadressen = "LIEFADRE.DBA";
        public const string Kunden = "KUNDEN.DBA";
    }
}
