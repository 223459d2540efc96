using System;

namespace de.BrileTia.Infoman.DBA
{
    public enum LIEFERANT_TYP
    {
        OHNETYP = 0,
        ZENTRALREGULIERUNG = 1,
        LASTSCHRIFT = 2
    }

    [Flags]
    public enum LIEFERANT_FLAGS : short
    {
        LEER = 0x0000,
        BENUTZT = 0x0001,
        ETIKETT = 0x0002
    }

    public enum LIEFERANT_ADRESSEN
    {
        NORMALADRESSE = 0,
        REKLAMATIONSADRESSE = 1,
        BESTELLADRESSE = 2
    };
}
