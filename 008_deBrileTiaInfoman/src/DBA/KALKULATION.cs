using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Calculation values of one feature list (KALKULAT.DBA, one record per MERKMALTYPE): a value
    /// per feature number, percent x 100.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct KALKULATION
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Cdefs.MAX_MERKMAL + 1)]
        public int[] werte;
    }
}
