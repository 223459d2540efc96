using System;
using System.Text;

namespace de.BrileTia.Core.Data {
    /// <summary>
    /// Converts between spreadsheet column letters and numbers. The letters work as bijective base
    /// 26 with no zero digit: A=1, Z=26, AA=27.
    /// </summary>
    public static class Excel {
        /// <summary>
        /// Converts a array index in to a Excel Column index
        /// </summary>
        /// <param name="index">array index begin at 0</param>
        /// <returns>Excel column index beginning at A</returns>
        public static string ExcelColumnFromArrayIndex(int index) {
            if (index < 0) {
                throw new ArgumentOutOfRangeException(nameof(index), "Value can not be less than 0!");
            }

            // After the negative check, index + 1 cannot overflow uint, because int.MaxValue + 1
            // still fits.
            return ExcelColumnFromExcelIndex((uint)index + 1);
        }

        /// <summary>
        /// Converts a 1 based index in to a Excel Column index
        /// </summary>
        /// <param name="index">1 based index (begin at 1)</param>
        /// <returns>Excel column index beginning at A</returns>
        public static string ExcelColumnFromExcelIndex(uint index) {
            if (index == 0) {
                throw new ArgumentOutOfRangeException(nameof(index), "Value must start at 1");
            }

            var builder = new StringBuilder(16);
            while (index > 0) {
                // Subtracting 1 before taking the modulo maps 26 to Z rather than to a carry. For
                // 28: modulo is 1 ("B") and the index becomes 1, then modulo 0 ("A"), giving "AB".
                var modulo = (index - 1) % 26;
                index = (index - modulo) / 26;
                builder.Insert(0, (char)('A' + modulo));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Converts a Excel Column index to an 0 based array index
        /// </summary>
        /// <param name="str">Excel index beginning at A</param>
        /// <returns>0 based array index (begin at 0)</returns>
        public static int ExcelColumnToArrayIndex(string str) {
            return (int)ExcelColumnToExcelIndex(str) - 1;
        }

        /// <summary>
        /// Converts a Excel Column index to an 1 based array index
        /// </summary>
        /// <param name="str">Excel index beginning at A</param>
        /// <returns>1 based index (begin at 1)</returns>
        public static uint ExcelColumnToExcelIndex(string str) {
            uint index = 0;

            // A null str throws at str.Length. An empty string returns 0, and
            // ExcelColumnToArrayIndex then returns -1. Long strings silently overflow uint.
            for (int i = 0; i < str.Length; i++) {
                var chr = str[i];
                chr = char.ToUpperInvariant(chr);
                if (('A' > chr || chr > 'Z')) {
                    throw new ArgumentException($"'{chr}' at {i} is not a valid char!");
                }

                var val = chr - 'A' + 1;
                index = (index * 26) + (uint)val;
            }

            return index;
        }
    }
}
