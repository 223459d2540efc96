/*
 * Supplier data as one fixed-layout ANSI record, with enums for the supplier type, the flag bits
 * and which address is meant. Besides the text fields, four byte blocks each hold ten slots of 32
 * bytes. The string-array properties decode these blocks with Split and encode them with Join,
 * both using Encoding.Default. Pack = 1 makes field order and sizes the file layout.
 */
using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    public enum LIEFERANT_TYP
    {
        OHNETYP = 0,
        ZENTRALREGULIERUNG = 1,
        LASTSCHRIFT = 2,
        /// <summary>
        /// Ohne, ZR and Last are second names for the same three values.
        /// </summary>
        Ohne = OHNETYP,
        ZR = ZENTRALREGULIERUNG,
        Last = LASTSCHRIFT
    }

    [Flags]
    public enum LIEFERANT_FLAGS : short
    {
        LEER = 0x0000,
        BENUTZT = 0x0001,
        ETIKETT = 0x0002
    }

    /// <summary>
    /// The numbers differ from REKLABEST_ADRTYPE, where BESTELLADRESSE is 0 and 2 is the agent
    /// address, so convert between the two by name, not by casting.
    /// </summary>
    public enum LIEFERANT_ADRESSEN
    {
        NORMALADRESSE = 0,
        REKLAMATIONSADRESSE = 1,
        BESTELLADRESSE = 2
    };

    /// <summary>
    /// Supplier record (LIEFADRE.DBA): company, agent, order and claim addresses, bank and terms.
    /// Amounts in cents, rates in percent x 100.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct LIEFERANT : IIsUsed
    {
        /// <summary>
        /// These three constants set the SizeConst of the byte blocks: 10 × 32 = 320 bytes each.
        /// </summary>
        public const int MAX_KUNDENNUMMERN = 10;
        public const int MAX_ILNUMMERN = 10;
        public const int NUMMERLEN = 32;

        public LIEFERANT_FLAGS flags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string firma_name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string firma_ap;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string firma_strasse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] public string firma_land;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)] public string firma_plz;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string firma_ort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string firma_tel1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string firma_tel2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string firma_fax1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string firma_fax2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string firma_faxnummer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string firma_handy;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string firma_email;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string firma_webseite;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string vertreter_name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string vertreter_adresse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string vertreter_tel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string vertreter_fax;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string vertreter_email;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string vertreter_handy;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string vertreter_webseite;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string firma_bestelladresse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string firma_bestellap;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string firma_bestelltel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string firma_bestellfax;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string firma_bestellemail;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string firma_bestellwebseite;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string firma_reklamap;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string firma_reklamationsadresse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)] public string firma_reklamtel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)] public string firma_reklamfax;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string firma_reklamemail;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string firma_reklamretourenformular;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] public string firma_festermanummer;
        public short firma_rmaerforderlich;
        public short firma_unfreisenden;
        /// <summary>
        /// When the struct is marshalled out, a ByValArray field needs an array of exactly 320
        /// bytes; Join always builds that length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_KUNDENNUMMERN * NUMMERLEN)] public byte[] kundennummern;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_KUNDENNUMMERN * NUMMERLEN)] public byte[] kundennummernbezeichnungen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_ILNUMMERN * NUMMERLEN)] public byte[] ilnummern;
        /// <summary>
        /// Uses MAX_ILNUMMERN as its slot count, the same ten as the other blocks.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_ILNUMMERN * NUMMERLEN)] public byte[] invnummern;
        public short typ;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] public string bankleitzahl;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string bankname;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)] public string kontonummer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string fibukonto;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)] public string ustid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string konditionen;
        /// <summary>
        /// The size comes from Cdefs, so a change there moves every later field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cdefs.MAX_CHARS_REFERENZ)] public string vreferenz;
        public short umsatzsteuerfrei;
        public int skonto;
        public short skontotage;
        public short nettotage;
        public short valutatage;
        public int frachtfreibetrag;
        public int verkaufspraemie;
        public short nureanware;
        public int preeancode;
        public Datum aufnahmetag;
        public Datum letzteaenderung;

        /// <summary>
        /// Only bit 0x0001 counts, so ETIKETT alone leaves a record unused.
        /// </summary>
        public bool IsUsed => (flags & LIEFERANT_FLAGS.BENUTZT) != 0;

        /// <summary>The supplier's customer numbers (one per branch or account).</summary>
        public string[] Kundennummern { get => Split(kundennummern, MAX_KUNDENNUMMERN); set => kundennummern = Join(value, MAX_KUNDENNUMMERN); }
        /// <summary>
        /// Each get decodes a new array, so changing one element of it leaves the record unchanged.
        /// Assign the whole array back through the setter.
        /// </summary>
        public string[] KundennummernBezeichnungen { get => Split(kundennummernbezeichnungen, MAX_KUNDENNUMMERN); set => kundennummernbezeichnungen = Join(value, MAX_KUNDENNUMMERN); }
        public string[] ILNummern { get => Split(ilnummern, MAX_ILNUMMERN); set => ilnummern = Join(value, MAX_ILNUMMERN); }
        public string[] InvNummern { get => Split(invnummern, MAX_ILNUMMERN); set => invnummern = Join(value, MAX_ILNUMMERN); }

        /// <summary>
        /// Decodes n slots of NUMMERLEN bytes; each slot ends at its first zero byte, or runs the
        /// full 32 bytes if it has none. Example: slot 1 holds the bytes of 12345 followed by
        /// zeros; IndexOf starting at 32 finds 37, so 37 − 32 = 5 bytes are decoded. An empty slot
        /// gives an empty string.
        /// </summary>
        private static string[] Split(byte[] b, int n)
        {
            var r = new string[n];
            // The null check stops the loop at once, so a null block gives n null entries.
            for (int i = 0; b != null && i < n; i++)
            {
                int len = Array.IndexOf(b, (byte)0, i * NUMMERLEN, NUMMERLEN);
                r[i] = System.Text.Encoding.Default.GetString(b, i * NUMMERLEN, (len < 0 ? (i + 1) * NUMMERLEN : len) - i * NUMMERLEN);
            }
            return r;
        }

        /// <summary>
        /// Builds a zeroed block of n × 32 bytes and copies at most 31 bytes of each string into
        /// its slot, so the last byte of every slot stays zero and Split always finds an end. A
        /// 40-byte string keeps its first 31 bytes, and strings past index n − 1 are dropped. A
        /// null array gives an all-zero block, and a null entry gives an empty slot.
        /// </summary>
        private static byte[] Join(string[] s, int n)
        {
            var b = new byte[n * NUMMERLEN];
            for (int i = 0; s != null && i < n && i < s.Length; i++)
            {
                // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on
                // .NET Core and later, so the same text can give different bytes.
                var t = System.Text.Encoding.Default.GetBytes(s[i] ?? "");
                Array.Copy(t, 0, b, i * NUMMERLEN, Math.Min(t.Length, NUMMERLEN - 1));
            }
            return b;
        }
    }
}
