/*
 * Transaction kinds numbered 1 to 7; no member has the value 0.
 */
namespace de.BrileTia.Infoman.DBA
{
    public enum TA_TYP
    {
        VERKAUF = 1,
        UMTAUSCH = 2,
        UMLAGERUNG = 3,
        INVENTUR = 4,
        WERTAENDERN = 5,
        RETOURE = 6,
        WARENEINGANG = 7
    }
}
