/*
 * Describes a branch in two fixed-layout ANSI records read from DBA files. One record holds the
 * address, opening times and public details, and the other holds the currency factor and price
 * rounding. Both records share FILIALE_FLAGS, and IsUsed reads only its BENUTZT bit. Pack = 1
 * leaves no padding, so each record's size is the plain sum of its fields and must match the file
 * layout byte for byte.
 */
using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    [Flags]
    public enum FILIALE_FLAGS : short
    {
        /// <summary>
        /// Zero marks a free record slot.
        /// </summary>
        LEER = 0x0000,

        BENUTZT = 0x0001,
    };

    /// <summary>
    /// Branch address and its public details (FIADR600.DBA, record = branch number).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct FILIALE : IIsUsed
    {
        /// <summary>
        /// FILIALE_FLAGS is short-based, so this field takes two bytes, and it comes first in both
        /// records.
        /// </summary>
        public FILIALE_FLAGS flags;
        /// <summary>
        /// ByValTStr with SizeConst 64 marshals a fixed 64-byte buffer whose last byte holds the
        /// terminator, so at most 63 characters are kept. Every text field below follows the same
        /// rule with its own size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string strasse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)] public string plz;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string ort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string telefon;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string fax;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string email;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string oeffnungszeiten;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string webseite;
        /// <summary>
        /// The geographic position is kept as text of at most 15 characters, not as a number;
        /// geoposbreite is the same.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string geoposlaenge;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string geoposbreite;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string sonderoeffnungszeiten;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] public string waehrung;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string urllogo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string urlbild;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string hinweistelefon;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string parkmoeglichkeiten;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string anfahrtpkw;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string anfahrtoevm;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string lieferservice;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string montageservice;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string zahlungsarten;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string ansprechpartner;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string clickcollect;

        /// <summary>
        /// Tests bit 0x0001 only, so a record with other bits set while this bit is clear still
        /// counts as unused.
        /// </summary>
        public bool IsUsed => (flags & FILIALE_FLAGS.BENUTZT) != 0;
    }

    /// <summary>
    /// Values of a branch (FILWERTE.DBA, record = branch number): currency, its factor to the standard
    /// currency (percent: 100 = 1:1) and the price rounding in cents.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct FILIALWERTE : IIsUsed
    {
        /// <summary>
        /// First of four fields; with Pack = 1 a record takes 2 + 8 + 4 + 4 = 18 bytes.
        /// </summary>
        public FILIALE_FLAGS flags;
        /// <summary>
        /// Same 8-byte buffer size as FILIALE.waehrung.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] public string waehrung;
        public int waehrungsfaktor;
        public int rundung;

        /// <summary>
        /// Uses the same single-bit test as FILIALE.IsUsed.
        /// </summary>
        public bool IsUsed => (flags & FILIALE_FLAGS.BENUTZT) != 0;
    }
}
