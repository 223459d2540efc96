/*
 * Parcel service record with a short flag field whose bit 0x0001 alone marks it used, plus three
 * ANSI text buffers. With Pack = 1 it takes 2 + 64 + 32 + 32 = 130 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    [Flags]
    public enum PAKETDIENST_FLAGS : short
    {
        UNBENUTZT = 0x0,
        BENUTZT = 0x0001
    };

    /// <summary>
    /// Parcel service (PAKETDIENST.DBA): sender name, default value and phone.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct PAKETDIENST : IIsUsed
    {
        public PAKETDIENST_FLAGS iflags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string sVersender;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sStandard;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string sTelefon;

        public bool IsUsed => (iflags & PAKETDIENST_FLAGS.BENUTZT) != 0;
    }
}
