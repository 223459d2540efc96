/*
 * Numbers the kinds of characteristics from 0 to 11, with many second names sharing one value.
 */
namespace de.BrileTia.Infoman.DBA
{
    public enum MERKMALTYPE /* zur eindeutigen Differenzierung von Merkmalen */
    {
        MIN = 0,
        ARTIKEL = 0,
        HAUPTGRUPPE = 1,
        WARENGRUPPE = 2,
        MERKMAL3 = 3,
        /// <summary>
        /// MERKMAL3, MM3SERIE and MM3MATERIAL are all 3, and the same sharing holds for 4 and 5.
        /// ToString on such a value may give any of the names, so compare by value.
        /// </summary>
        MM3SERIE = 3,
        MM3MATERIAL = 3,
        MERKMAL4 = 4,
        MM4AUSSEHEN = 4,
        MM4LABEL = 4,
        MERKMAL5 = 5,
        MM5FORM = 5,
        MM5MATERIAL = 5,
        FARBE = 6,
        GROESSE = 7,
        LIEFERANT = 8,
        FILIALE = 9,
        VERKAEUFER = 10,
        SAISON = 11,
        MAX = 11,
        mmnArtikel = ARTIKEL,
        mmnGroesse = GROESSE,
        mmnHbtGuppe = WARENGRUPPE,
        mmnSchieblade = LIEFERANT,
        mmnKunde = VERKAEUFER,
        Lief = LIEFERANT,
        LF = LIEFERANT,
        Lieferanten = LIEFERANT,
        Warengruppen = WARENGRUPPE,
        Eingang = MIN,
        MMT_FILIALEN = FILIALE,
        MMT_LIEFERANTEN_REKA_ANNAHME_STELLSUNG = VERKAEUFER
    }
}
