using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Quantity key (entries 1..99): unit short and long text.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct SCHLUESSEL : IIsUsed
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cdefs.KURZTEXTLEN + 1)]
        public string kurztext;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cdefs.LANGTEXTLEN + 1)]
        public string langtext;
        public short used;

        public bool IsUsed => used != 0;
    }

    /// <summary>
    /// Serial number of a single part.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct SERIENNUM
    {
        public const int MAX_CHARS_SERIENNUMMER = 32;

        public int identnummer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_SERIENNUMMER + 1)]
        public string seriennummer;
    }

    /// <summary>
    /// Quantity goods record: quantity, quantity key and purchase price per unit.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MENGENWARE
    {
        public int identnummer;
        public int menge;
        public short schluessel;
        public int ek;
    }

    /// <summary>
    /// Entry of the selection texts file: kind of list and the text.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct AUSWAHLDATEI
    {
        public const int MAX_CHARS_DATENSATZ = 256;

        public AUSWAHLLISTE iSatzArt;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_DATENSATZ)]
        public string sDatensatz;
    }

    /// <summary>
    /// Transfer record of a till (part moved from one branch to another).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UMLAGERSATZDATENSATZ
    {
        public int identnummer;
        public int vonfiliale;
        public int nachfiliale;
        public Datum datum;
    }
}
