using System;

namespace de.BrileTia.Infoman.DBA
{
    [System.Diagnostics.DebuggerDisplay("{AuswahlDatei.iSatzArt} {AuswahlDatei.sDatensatz}")]
    public struct AUSWAHLDATEIEINTRAG
    {
        public AUSWAHLDATEI AuswahlDatei;
        public Int64 DateiPosition;
    }

    public enum AUSWAHLLISTE : uint
    {
        IsDefault = 0x80000000,
        OPTIKAUSWAHL = 1,
        AUSWAHLARBEIT = 2,
        BONAUSWAHLBEDINGUNG = 3,
        RETOURENTEXT = 1,
        RETOURENGRUND = 2,
        HAUPTGRUPPE = 3,
        WARENGRUPPE = 4,
        MATERIAL_SERIE = 5,
        AUSSEHEN_LABEL = 6,
        FORM_MATERIAL = 7,
        FARBE = 8,
        GROESSE = 9,
        LIEFERANT = 10,
        SAISON = 11,
        RETOURENETEXT = 12,
        RECHNUNGFREITEXT = 13,
        AUFTRAGKOPFTEXT = 14,
        AUFTRAGFUSSTEXT = 15,
        AUFTRAGEINLTEXT = 16,
        REP_AUSWAHLARBEIT = 17,
        REP_OPTIKAUSWAHL = 18,
        KUNDRECHNUNGBEZTEXT = 19,
        KUBS_KOPPFZEILE = 20,
        KUBS_EINLEITUNG = 21,
        KUBS_FUSSZEILE = 22,
        LIRES_KOPPFZEILE = 23,
        LIRES_EINLEITUNG = 24,
        LIRES_FUSSZEILE = 25,
        LIRES_MAHNTEXT = 26,
        LIRES_REKLAGRUENDE = 27,
        LIRES_REKLABESCHREIBUNG = 28,
        KUNDRECHNUNG_ANMERKUNG = 29,
        RUECKSTANSNOTIZTEXT = 30,
        INET_PRODUKTBEZEICHNUNG = 31,
        INET_BESONDERE_EIGENSCHAFTEN = 32,
        INET_PFLEGEHINWEISE = 33,
        INET_BESCHREIBUNG = 34
    }
}
