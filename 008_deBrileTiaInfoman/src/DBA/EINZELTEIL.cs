using System;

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
        ET_KREDITCARD = 0x8000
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
}
