using System;

namespace de.BrileTia.Infoman.DBA
{
    [Flags]
    public enum FILIALE_FLAGS : short
    {
        LEER = 0x0000,

        BENUTZT = 0x0001,
    };
}
