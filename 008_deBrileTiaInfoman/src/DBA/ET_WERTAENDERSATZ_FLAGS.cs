/*
 * Bits telling which values of an ET_WERTAENDERSATZ change. The enum is int-based, so its field
 * takes four bytes in that packed record.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    [Flags]
    public enum ET_WERTAENDERSATZ_FLAGS
    {
        ET_PRAEMIEAENDERN = 0x0001,
        ET_EK1AENDERN = 0x0002,
        ET_EK2AENDERN = 0x0004,
        ET_EUROEKAENDERN = 0x0008,
        ET_SVK1AENDERN = 0x0010,
        ET_SVK2AENDERN = 0x0020,
        ET_EUROSVKAENDERN = 0x0040
    }
}
