/*
 * Declares a barcode kind and two bit-flag sets. In ETZ_SHOPINFO, NONE and ETZ_SHOPINFO_NIX are
 * the same zero value.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    public enum CodeType
    {
        Unknown,
        Normalident,
        Code39,
        EAN13
    }

    [Flags]
    public enum ETZ_SHOPINFO
    {
        ETZ_SHOPINFO_NIX = 0,
        ETZ_SHOPINFO_SHOPINFO = 1,
        ETZ_SHOPINFO_DELETE = 2,
        ETZ_SHOPINFO_NO_TRANSFER = 4,
        NONE = ETZ_SHOPINFO_NIX,
        /// <summary>
        /// SPERRE, UNVERKAEUFLICH and NACHBESTELLEN continue the bit sequence after the first
        /// three, so all six bits combine freely.
        /// </summary>
        SPERRE = 0x08,
        UNVERKAEUFLICH = 0x10,
        NACHBESTELLEN = 0x20,
    }

    [Flags]
    public enum MMFLAGS
    {
        NONE = 0,
        INFOSERVER_SMART_KIS_KEINE_UEBERTRAGUNG = 0x0001
    }
}
