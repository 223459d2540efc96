/*
 * Short-based target-hours kinds; the values 1, 2 and 4 are single bits though no Flags attribute
 * is set.
 */
namespace de.BrileTia.Infoman.LSTaz
{
    public enum SOLLSTUNDENTYP : short
    {
        KEINE = 0,
        TAG = 1,
        WOCHE = 2,
        MONAT = 4
    }
}
