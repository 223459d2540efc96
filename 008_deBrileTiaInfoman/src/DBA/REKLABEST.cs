using System;

namespace de.BrileTia.Infoman.DBA
{
    public enum REKLABEST_ADRTYPE
    {
        BESTELLADRESSE = 0,
        REKLAMATIONSADRESSE = 1,
        VERTRETERADRESSE = 2
    };

    [Flags]
    public enum REKLABEST_FLAGS : short
    {
        LEER = 0x0000,
        BENUTZT = 0x0001
    };
}
