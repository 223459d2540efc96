using System;

namespace de.BrileTia.Infoman.DBA
{
    [Flags]
    public enum PAKETDIENST_FLAGS : short
    {
        UNBENUTZT = 0x0,
        BENUTZT = 0x0001
    };
}
