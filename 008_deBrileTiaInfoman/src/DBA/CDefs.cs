/*
 * Gathers fixed limits and text lengths shared by the record layouts, plus callback delegate types
 * for reporting errors and values.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    public static class Cdefs
    {
        public const Int32 MAX_MERKMAL = 10000;

        public const Int32 MAX_VERKAUFER = 250;

        public const Int32 MAX_FILIALEN = 100;

        public const Int32 MAX_CHARS_LAGERORT = 10;

        /// <summary>
        /// The Schluessel wrapper passes 4 and 24 for its short and long texts, matching this and
        /// LANGTEXTLEN.
        /// </summary>
        public const Int32 KURZTEXTLEN = 4;

        public const Int32 LANGTEXTLEN = 24;

        /// <summary>
        /// LIEFERANT.vreferenz takes its SizeConst from this value, so changing it changes the
        /// marshalled size of every supplier record and moves all later fields.
        /// </summary>
        public const Int32 MAX_CHARS_REFERENZ = 32;

        public const Int32 MAX_CHARS_FARBTEXT = 32;

        public delegate void INT2ERRORMETHODE(short s1, short s2);

        public delegate void SHOWLONGMETHODE(Int32 i1);

        public delegate void SHOWINTMETHODE(short s1);

        public delegate void SHOW2LONGMETHODE(Int32 i1, Int32 i2);

        public delegate void LONG2ERRORMETHODE(Int32 i1, Int32 i2);

    }
}
