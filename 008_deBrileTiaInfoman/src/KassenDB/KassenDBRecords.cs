using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.KassenDB
{
    /// <summary>
    /// A repair order of a till or branch (one file per repair in the repair folder).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct REPARATUR
    {
        public int lReparaturnummer;
        public REPARATUR_STATUS iStatus;
        public REPARATURTYP iTyp;
        public int lIdentnummer;
        public int lKundennummer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sVorname;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sStrasse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)] public string sPostleitzahl;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sOrt;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sTelefon;
        public Datum annahmedatum;
        public Datum fertigstellungsdatum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sArtikelnr;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sWarengruppe;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sSerie;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sFarbe;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sHerstellerLieferant;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sVerkaufer;
        public int lPreis;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string sZusatztext;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string sZustandstext;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string sAenderungstext;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sZusatzReklanummer;
        public int iLieferReklaFiliale;
        public int lUrsprungsFiliale;
        public int lLieferReklaKasse;
        public int lLieferReklaGuid;
    }

    /// <summary>Selection (goods taken out on approval) of a till, exchanged as global data.</summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AUSWAHL { public int lNummer; public int lKundennummer; public Datum datum; public int lAnzahl; }

    /// <summary>Position of a selection.</summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AUSWAHLDETAIL { public int lNummer; public int lIdentnummer; public int lPreis; }

    /// <summary>Loan of a till, exchanged as global data.</summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LEIHUNG { public int lNummer; public int lKundennummer; public Datum von; public Datum bis; }

    /// <summary>Position of a loan.</summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LEIHUNGDETAIL { public int lNummer; public int lIdentnummer; public int lPreis; }

    /// <summary>Invoice of a till, exchanged as global data.</summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RECHNUNG { public int lNummer; public int lKundennummer; public Datum datum; public int lBetrag; }

    /// <summary>Position of an invoice.</summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RECHNUNGDETAIL { public int lNummer; public int lIdentnummer; public int lPreis; }

    /// <summary>Voucher of a till, exchanged as global data.</summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GUTSCHEIN { public int lNummer; public int lBetrag; public Datum datum; }

    /// <summary>Customer as exchanged between tills (number range of the till and the record).</summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GLOBALDATAKUNDE { public int lKundennummer; public int lMin; public int lMax; public DBA.KUNDE kunde; }

    /// <summary>
    /// Names the record struct that an enum member of <see cref="GLOBDAT_TYP"/> stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TypeRepresenterAttribute : Attribute
    {
        public TypeRepresenterAttribute(Type type) { Type = type; }

        public Type Type { get; }
    }
}
