using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Article record: its designation, the short texts of its supplier's goods group and supplier
    /// and the chain of single parts of this article.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct ARTIKEL : IIsUsed
    {
        public short used;
        public int bezeichnung;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cdefs.KURZTEXTLEN + 1)]
        public string mmkurz_2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cdefs.KURZTEXTLEN + 1)]
        public string mmkurz_8;
        public int kettenanfang;
        public int kettenende;

        public bool IsUsed => used != 0;
    }

    /// <summary>
    /// Designation: the feature numbers (index = position of the feature in the designation).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BEZEICHNUNG
    {
        public const int MAX_MERKMALE = 12;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MERKMALE)]
        public int[] merkmale;
    }

    /// <summary>
    /// Record of the designation file: a used record holds the chain start and end of its parts,
    /// a free one the next free record and 0.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BEZEICHNUNGDATENSATZ : IIsUsed
    {
        public BEZEICHNUNG bd_b;
        public int next_or_anfang;
        public int used_or_ende;

        public bool IsUsed => used_or_ende != 0;
    }

    /// <summary>
    /// Extra data of a single part (storage place and colour text).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct ETZUSATZ
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cdefs.MAX_CHARS_LAGERORT + 1)]
        public string lagerort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cdefs.MAX_CHARS_FARBTEXT + 1)]
        public string farbtext;
    }
}
