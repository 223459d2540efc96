/*
 * Customer data in fixed-layout ANSI records: the main customer record, two search index records
 * that follow its record numbers, and customer groups with a postcode range. Enums give skier
 * types, customer classes and the customer flag bits. Each struct uses Pack = 1, so field order
 * and sizes are the file layout and cannot change without changing the files.
 */
using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    public enum KUNDE_SKIFAHRERTYP
    {
        SKIFAHRERTYP_SNOWBOARD_GOOFY = 7,
        SKIFAHRERTYP_SNOWBOARD_REGULAR = 6,
        SKIFAHRERTYP_TOP_SPORTLICH = 5,
        SKIFAHRERTYP_SPORTLICH = 4,
        SKIFAHRERTYP_FORTGESCHRITTEN = 3,
        SKIFAHRERTYP_LEICHT_FORTGESCHRITTEN= 2,
        SKIFAHRERTYP_ANFAENGER = 1,
        SKIFAHRERTYP_LEER = 0
    }

    public enum KUNDENKLASSE
    {
        KUNDENKLASSE_KIND = 3,
        KUNDENKLASSE_MANN = 2,
        KUNDENKLASSE_FRAU = 1,
        KUNDENKLASSE_LEER = 0,
    };

    /// <summary>
    /// The enum is short-based, so flags takes two bytes. Each bit from 0x0001 to 0x0400 is one
    /// yes/no fact, and the bits combine.
    /// </summary>
    [Flags]
    public enum KUNDE_FLAGS : short
    {
        KUNDE_FREI = 0x0000,
        KUNDE_BENUTZT = 0x0001,
        KUNDE_ETIKETT = 0x0002,
        KUNDE_HATKARTE = 0x0004,
        KUNDE_ZUSATZKARTE = 0x0008,
        KUNDE_HATERKLAERUNG = 0x0010,
        KUNDE_WEITERGABE_LETTERSHOP = 0x0020,
        KUNDE_WERBUNG_POST = 0x0040,
        KUNDE_WERBUNG_EMAIL = 0x0080,
        KUNDE_WERBUNG_SMS_MMS = 0x0100,
        KUNDE_WERBUNG_TELEFON_FAX = 0x0200,
        KUNDE_DATEN_SPEICHERUNG = 0x0400,
        /// <summary>
        /// Alias of KUNDE_BENUTZT, so testing name tests the used bit.
        /// </summary>
        name = KUNDE_BENUTZT,
    };

    /// <summary>
    /// Customer record (KUNDEN.DBA). Amounts in cents.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct KUNDE : IIsUsed
    {
        /// <summary>
        /// Computed once when the type is first used. With Pack = 1 it equals the sum of all field
        /// sizes, each string counted at its SizeConst bytes.
        /// </summary>
        public static readonly int Size = Marshal.SizeOf(typeof(KUNDE));

        public KUNDE_FLAGS flags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string code;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string anrede;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string titel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string vorname;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string strasse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] public string land;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)] public string postleitzahl;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string ort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string telefonprivat;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string telefongeschaeft;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string email;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] public string bankleitzahl;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)] public string kontonummer;
        /// <summary>
        /// The birthday is kept as a 12-byte text buffer, not as a Datum like the dates below.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] public string geburtstag;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string textvariable1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string textvariable2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string textvariable3;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string textvariable4;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string textvariable5;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string textvariable6;
        public Datum aufnahmetag;
        public Datum letztereinkaufstag;
        public Datum letzterwerbetag;
        /// <summary>
        /// These five ints are amounts in cents per the record note, so 2500 stands for 25.00.
        /// </summary>
        public int gutscheinwert;
        public int altgutschein;
        public int gutscheingekauft;
        public int gutscheinbezahlt;
        public int einkaufohneauszeichnung;
        public short kundengruppen;
        public short erhaeltwerbung;
        /// <summary>First single part bought (chain over EINZELTEIL.knachfolger).</summary>
        public int kettenanfang;
        public int next;
        public int refN;

        /// <summary>
        /// Only the used bit counts; other bits such as KUNDE_HATKARTE do not make a record used.
        /// </summary>
        public bool IsUsed => (flags & KUNDE_FLAGS.KUNDE_BENUTZT) != 0;
    }

    /// <summary>
    /// Search index record of a customer (record i belongs to customer i): upper-case search keys.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct SUCHKUNDE
    {
        /// <summary>
        /// A plain short rather than a flag enum; SUCHKUNDE has no IsUsed.
        /// </summary>
        public short used;
        /// <summary>
        /// Holds at most 15 characters plus terminator, fewer than the 48-byte buffer of
        /// KUNDE.name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string vorname;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)] public string postleitzahl;
        public int refN;
    }

    /// <summary>
    /// Bank search index record of a customer (record i belongs to customer i).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct SUCHKUNDBLZ
    {
        public short used;
        /// <summary>
        /// Same 12- and 36-byte sizes as KUNDE.bankleitzahl and KUNDE.kontonummer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] public string bankleitzahl;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)] public string kontonummer;
        public int refN;
    }

    /// <summary>
    /// Customer group (KUNDENGRUPPEN.DBA, 100 records, no header): id, name and postcode range.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct KUNDGRUPPE
    {
        /// <summary>
        /// The size is 2 + 32 + 10 + 10 = 54 bytes, so with the 100 headerless records of the note
        /// the file takes 5400 bytes.
        /// </summary>
        public static readonly int Size = Marshal.SizeOf(typeof(KUNDGRUPPE));

        public short Gruppenkennung;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string Gruppenname;
        /// <summary>
        /// Each range bound is text of up to 9 characters, not a number.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)] public string PLZVon;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)] public string PLZBis;
    }
}
