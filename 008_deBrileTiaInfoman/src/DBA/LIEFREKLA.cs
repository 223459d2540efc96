/*
 * Defines fixed-layout records for supplier claims. The claim record holds status, prices, part
 * numbers and texts, plus the branch, employee and time of each printed step. The supplier
 * document entry reports its used mark through IIsUsed, and the salesperson record holds an
 * address and target hours. Sequential layout with Pack = 1 and ANSI strings gives each struct a
 * fixed byte size, so a record can be copied byte for byte to and from a file or native memory.
 * ReparaturEintragen, the only method, copies the fields of a till repair into a claim.
 */
using System;
using System.Runtime.InteropServices;
using de.BrileTia.Infoman.KassenDB;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Supplier claim record (one file per claim in the claims folder, keyed by its glob name).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct LIEFREKLA
    {
        /// <summary>
        /// Fixed length of lIdentnummern in the byte layout, and the size ReparaturEintragen gives
        /// the array when it is missing.
        /// </summary>
        public const int MAX_IDENTNUMMERN = 10;
        /// <summary>
        /// Room for each long text; a ByValTStr field keeps space for the terminating zero, so at
        /// most 255 characters are stored.
        /// </summary>
        public const int MAX_CHARS_TEXT = 256;

        /// <summary>
        /// Claim number; LiefReklaDBA fills it from the last six digits of the glob string when it
        /// is still 0.
        /// </summary>
        public int lGuid;
        public LIEFREKLA_STATUS lStatus;
        public LIEFREKLA_KUNDENSTATUS iKundenstatus;
        public LIEFREKLA_LIEFERANTSTATUS iLieferantenstatus;
        public LIEFREKLA_RMABITTE iRMABitte;
        public REPARATUR_RUECKINFO iRueckruf;
        public short angenommen_in_filiale;
        public short angenommen_von_mitarbeiter;
        public Datum angenommen_zeitpunkt;
        public int lKasse;
        public int lKassenreparaturnummer;
        public int lKundennummer;
        public int lLieferant;
        public int lWarengruppe;
        public int lMenge;
        /// <summary>prices in cents</summary>
        public int lEinkaufspreis, lVerkaufspreis, lAnzahlung, lReklagebuehr;
        public Datum kaufdatum;
        public Datum fertigstellungsdatum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_IDENTNUMMERN)]
        public int[] lIdentnummern;
        /// <summary>
        /// These 32-character fields store at most 31 characters; a longer string is cut when the
        /// struct is marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sReklanummer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sZusatzReklanummer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sRMACode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sPaketnummer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sArtikel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sGroesse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string sBezeichnung;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sRueckrufTelefonSms;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_TEXT)] public string sKundenadresse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_TEXT)] public string sKundenreklamationsadresse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_TEXT)] public string sKopfzeile;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_TEXT)] public string sEinleitungstext;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_TEXT)] public string sFusszeile;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_TEXT)] public string sReklamationsgruende;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_TEXT)] public string sSonstigeReklamationsgruende;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_TEXT)] public string sBeschreibung;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CHARS_TEXT)] public string sBemerkung;
        /// <summary>printed in branch, by employee, on day</summary>
        public short kundenerledigung_filiale, kundenerledigung_mitarbeiter;
        public Datum kundenerledigung_zeitpunkt;
        public short kundengutschrift_filiale, kundengutschrift_mitarbeiter;
        public Datum kundengutschrift_zeitpunkt;
        public short lieferantenrekla_filiale, lieferantenrekla_mitarbeiter;
        public Datum lieferantenrekla_zeitpunkt;
        public short lieferantenrechnung_filiale, lieferantenrechnung_mitarbeiter;
        public Datum lieferantenrechnung_zeitpunkt;
        public short mahnung_filiale, mahnung_mitarbeiter;
        public Datum mahnung_zeitpunkt;
        public short rmaanforderung_filiale, rmaanforderung_mitarbeiter;
        public Datum rmaanforderung_zeitpunkt;

        /// <summary>
        /// Takes the customer, part and number of a till repair into the claim.
        /// </summary>
        public void ReparaturEintragen(REPARATUR rep)
        {
            lKassenreparaturnummer = rep.lReparaturnummer;
            lKundennummer = rep.lKundennummer;
            // A claim made with default or an object initializer has no array yet, so one of the
            // fixed length is created before slot 0 is set.
            if (lIdentnummern == null)
                lIdentnummern = new int[MAX_IDENTNUMMERN];
            // Only the first part number is set; slots 1 to 9 keep whatever the claim held before.
            lIdentnummern[0] = rep.lIdentnummer;
            sZusatzReklanummer = rep.sZusatzReklanummer;
            // The condition text of the repair replaces any earlier description of the claim.
            sBeschreibung = rep.sZustandstext;
        }
    }

    /// <summary>
    /// Document attached to a supplier (file of the supplier documents DB).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct LIEFERANT_DOKUMENT : IIsUsed
    {
        /// <summary>
        /// Marshalled as a 4-byte Win32 BOOL rather than a single byte, which the record size
        /// depends on.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool isUsed;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string datei_name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string vorschau_datei_name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string beschreibung;

        public bool IsUsed => isUsed;
    }

    /// <summary>
    /// Extra data of a salesperson (address for the magnetic card and time accounts).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct VERKAEUFERZUSATZ
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string name1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string name2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string strasse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string plzort;
        public LSTaz.SOLLSTUNDENTYP iSollstundentyp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public uint[] sollstunden;
        public uint sollstunden_woche;
        public uint sollstunden_monat;
        public uint krankstunden;
        public uint urlaubstunden;
    }
}
