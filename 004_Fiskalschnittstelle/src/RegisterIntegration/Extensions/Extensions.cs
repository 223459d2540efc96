/*
 * Converts between hex text and byte arrays, for building and logging APDUs.
 */
using System;
using System.Linq;

namespace RegisterIntegration.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// "0a1B" gives {0x0A, 0x1B}. A string of odd length throws on its last Substring.
        /// </summary>
        public static byte[] ToByteArray(this string hex)
        {
            return Enumerable.Range(0, hex.Length)
                .Where(x => x%2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                .ToArray();
        }

        /// <summary>
        /// Writes two lowercase digits per byte.
        /// </summary>
        public static string ToHexString(this byte[] ba)
        {
            var hex = new System.Text.StringBuilder(ba.Length*2);
            foreach (var b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }
    }
}
