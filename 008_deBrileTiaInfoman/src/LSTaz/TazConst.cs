/*
 * Limits for time tracking: MAXDAYSinYEAR and DAYSinLEAPYEAR are both 366, sessions run from 0 to
 * 4, and the name limit is 63.
 */
using System;

namespace de.BrileTia.Infoman.LSTaz
{
    public static class TazConst
    {
        public const Int32 TARIF_MAX = 10;
        public const Int32 PAUSE_MAX = 10;
        public const Int32 MAXDAYSinYEAR = 366;
        public const Int32 DAYSinLEAPYEAR = 366;
        public const Int32 SESSIONMIN = 0;
        public const Int32 SESSIONMAX = 4;
        public const Int32 TARIFMODELL_MAX = 10;
        public const Int32 MAXNAMELEN = 63;
    }
}
