using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// EAN part (EANTEILE.DBA): supplier (7 digits) and article part (5 digits) of the EAN and the
    /// chain of parts of the same EAN pattern.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EANTEIL : IIsUsed
    {
        public short used;
        public int eanlieferant;
        public int eanartikel;
        public int musterid;
        public int vorgaenger;
        public int nachfolger;

        public bool IsUsed => used != 0;
    }
}
