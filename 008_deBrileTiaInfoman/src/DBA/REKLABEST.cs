/*
 * Supplier address records of three kinds that share one layout, chosen by REKLABEST_ADRTYPE.
 * Their flag enum's BENUTZT bit alone makes IsUsed true.
 */
using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    public enum REKLABEST_ADRTYPE
    {
        BESTELLADRESSE = 0,
        REKLAMATIONSADRESSE = 1,
        VERTRETERADRESSE = 2,
        BestellAdr = BESTELLADRESSE,
        Bestelladresse = BESTELLADRESSE,
        ReklamationsAdr = REKLAMATIONSADRESSE,
        Reklamationsadresse = REKLAMATIONSADRESSE,
        /// <summary>
        /// Lieferant is another name for REKLAMATIONSADRESSE, value 1.
        /// </summary>
        Lieferant = REKLAMATIONSADRESSE,
        VertreterAdr = VERTRETERADRESSE,
        Vertreteradresse = VERTRETERADRESSE
    };

    [Flags]
    public enum REKLABEST_FLAGS : short
    {
        LEER = 0x0000,
        BENUTZT = 0x0001
    };

    /// <summary>
    /// Order, claim or agent address of a supplier for one goods group (BESTADR/REKLAADR/VERTADR.DBA).
    /// Records of the same supplier are chained over next; refN is the number of the record itself.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct REKLABEST : IIsUsed
    {
        public REKLABEST_FLAGS flags;
        public int lLieferantID;
        /// <summary>
        /// The ReklaBest wrapper loads a goods group only for values above zero; 0 means none is
        /// set.
        /// </summary>
        public int lWarengruppenID;
        public int next;
        public int refN;
        /// <summary>
        /// The ReklaBest wrapper reads only 1 as true and writes 1 or 0; iUnfreiSenden is treated
        /// the same way.
        /// </summary>
        public short iRMAerforderlich;
        public short iUnfreiSenden;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string sAdresse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string sAnsprechpartner;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string sEmail;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)] public string sFax;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] public string sFesteRMAnummer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string sRetourenformular_oder_internetadresse;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)] public string sTelefon;

        public bool IsUsed => (flags & REKLABEST_FLAGS.BENUTZT) != 0;
    }
}
