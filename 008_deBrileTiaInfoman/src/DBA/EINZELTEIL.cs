using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    [Flags]
    public enum EINZELTEIL_FLAGS_Short : ushort
    {
        ET_BENUTZT = 0x0001,
        ET_VERKAUFT = 0x0002,
        ET_INVENTUR = 0x0004,
        ET_RETOURE = 0x0008,
        ET_EANCODED = 0x0010,
        ET_MENGENWARE = 0x0020,
        ET_RESERVIERT = 0x0040,
        ET_DTA = 0x0080,
        ET_ECCARD = 0x0100,
        ET_BAR = 0x0200,
        ET_MISCH = 0x0400,
        ET_SCHECK = 0x0800,
        ET_RECHNUNG = 0x1000,
        ET_GUTSCHEIN = 0x2000,
        ET_GUTSCHRIFT = 0x4000,
        ET_KREDITCARD = 0x8000,
        DTA = ET_DTA,
        BARZAHLUNG = ET_BAR,
        MISCHZAHLUNG = ET_MISCH,
        SCHECK = ET_SCHECK,
        KARTENZAHLUNG = ET_ECCARD,
        RECHNUNG = ET_RECHNUNG,
        GUTSCHEIN = ET_GUTSCHEIN,
        GUTSCHRIFT = ET_GUTSCHRIFT,
        KREDITKARTE = ET_KREDITCARD
    }

    [Flags]
    public enum EINZELTEIL_FLAGS_Int : Int32
    {
        ET_BENUTZT = 0x0001,
        ET_VERKAUFT = 0x0002,
        ET_INVENTUR = 0x0004,
        ET_RETOURE = 0x0008,
        ET_EANCODED = 0x0010,
        ET_MENGENWARE = 0x0020,
        ET_RESERVIERT = 0x0040,
        ET_DTA = 0x0080,
        ET_ECCARD = 0x0100,
        ET_BAR = 0x0200,
        ET_MISCH = 0x0400,
        ET_SCHECK = 0x0800,
        ET_RECHNUNG = 0x1000,
        ET_GUTSCHEIN = 0x2000,
        ET_GUTSCHRIFT = 0x4000,
        ET_KREDITCARD = 0x8000
    }

    /// <summary>
    /// The flag names 003 reads on <see cref="EINZELTEIL.flags"/>: booked in = the part is in use,
    /// booked out = sold; a part carries a name and a customer number once it is sold to one.
    /// </summary>
    public static class EINZELTEIL_FLAGS
    {
        public const EINZELTEIL_FLAGS_Short EINGANGSGEBUCHT = EINZELTEIL_FLAGS_Short.ET_BENUTZT;
        public const EINZELTEIL_FLAGS_Short AUSGEBUCHT = EINZELTEIL_FLAGS_Short.ET_VERKAUFT;
        public const EINZELTEIL_FLAGS_Short name = EINZELTEIL_FLAGS_Short.ET_BENUTZT;
        public const EINZELTEIL_FLAGS_Short knr = EINZELTEIL_FLAGS_Short.ET_VERKAUFT;
    }

    /// <summary>
    /// Single part (EINZELTEILE.DBA, ident = record number). Prices in cents. Each part sits in three
    /// chains: of its article, of its designation and of its customer.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EINZELTEIL : IIsUsed
    {
        public static readonly int Size = Marshal.SizeOf(typeof(EINZELTEIL));

        public EINZELTEIL_FLAGS_Short flags;
        public int artikel;
        public int bezeichnung;
        public int groesse;
        public int filiale;
        public int saison;
        public int verkaeufer;
        public int ek;
        public int svk;
        public int ivk;
        public int modabschlag;
        public int knr;
        public int menge;
        public int mengenware;
        public Datum eingangstag;
        public Datum verkaufstag;
        public Datum letzterumtauschtag;
        public int avorgaenger;
        public int anachfolger;
        public int bvorgaenger;
        public int bnachfolger;
        public int kvorgaenger;
        public int knachfolger;

        public bool IsUsed => (flags & EINZELTEIL_FLAGS_Short.ET_BENUTZT) != 0;
    }

    /// <summary>
    /// Stock movement of a part: transfer, return, exchange, inventory, quantity change.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ET_BEWEGUNGSSATZ
    {
        public int identnummer;
        public int filiale;
        public int nachfiliale;
        public int menge;
        public int knr;
        public int verkaeufer;
        public int preis;
        public Datum datum;
        public int uhrzeit;
    }

    /// <summary>
    /// Sale of a part.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ET_VERKAUFSSATZ
    {
        public int identnummer;
        public int knr;
        public int ivk;
        public int menge;
        public int verkaeufer;
        public int filiale;
        public EINZELTEIL_FLAGS_Short zahlungsart;
        public Datum verkaufstag;
    }

    /// <summary>
    /// Change of the values of a part; flags say which of the values apply.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ET_WERTAENDERSATZ
    {
        public int identnummer;
        public ET_WERTAENDERSATZ_FLAGS flags;
        public int praemie;
        public int ek;
        public int svk;
    }
}
