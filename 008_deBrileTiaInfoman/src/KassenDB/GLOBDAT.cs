/*
 * Kinds of global data records and the actions on them. Each kind names its record type through
 * TypeRepresenter, and the detail kinds start at 10, leaving 7 to 9 unassigned.
 */
using de.BrileTia.Infoman.KassenDB;

namespace de.BrileTia.Infoman.KassenDB
{
    public enum GLOBDAT_TYP
    {
        [TypeRepresenter(typeof(AUSWAHL))]
        AUSWAHL = 1,
        [TypeRepresenter(typeof(LEIHUNG))]
        LEIHUNG = 2,
        [TypeRepresenter(typeof(RECHNUNG))]
        RECHNUNG = 3,
        [TypeRepresenter(typeof(REPARATUR))]
        REPARATUR = 4,
        [TypeRepresenter(typeof(GUTSCHEIN))]
        GUTSCHEIN = 5,
        /// <summary>
        /// The KUNDE kind is represented by GLOBALDATAKUNDE, not by the KUNDE struct.
        /// </summary>
        [TypeRepresenter(typeof(GLOBALDATAKUNDE))]
        KUNDE = 6,


        [TypeRepresenter(typeof(AUSWAHLDETAIL))]
        AUSWAHLDETAIL = 10,
        [TypeRepresenter(typeof(LEIHUNGDETAIL))]
        LEIHUNGDETAIL = 11,
        [TypeRepresenter(typeof(RECHNUNGDETAIL))]
        RECHNUNGDETAIL = 12,
    }

    public enum GLOBDAT_ACTION
    {
        ADD = 1,
        CHANGE = 2,
        DELETE = 3
    }
}
