/*
 * Eleven day kinds numbered 0 to 10, with MARKER last; ARBEITSTAG is the zero default.
 */
namespace de.BrileTia.Infoman.LSTaz
{
    public enum TAGESART
    {
        ARBEITSTAG = 0,
        URLAUBSTAG = 1,
        KRANKHEITSTAG = 2,
        INVENTURTAG = 3,
        LANGERSAMSTAGNORMAL = 4,
        LANGERSAMSTAGDLA = 5,
        FEIERTAG = 6,
        SONSTIGERTAG = 7,
        SONNTAG = 8,
        URLAUBSHALBTAG = 9,
        MARKER = 10
    };
}
