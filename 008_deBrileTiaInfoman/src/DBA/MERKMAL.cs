using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// One entry of a feature list (Mmlib): short text, long text and the used mark.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct MERKMAL
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cdefs.KURZTEXTLEN + 1)]
        public string mmkurz;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cdefs.LANGTEXTLEN + 1)]
        public string mmtext;
        public short used;
    }

    /// <summary>
    /// A record of a feature list file (header + records, slot 0 unused).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct MERKMALDATENSATZ : IIsUsed
    {
        public MERKMAL md_m;

        public bool IsUsed => md_m.used != 0;
    }
}
