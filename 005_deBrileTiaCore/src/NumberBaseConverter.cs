using System;
using System.Collections.Generic;
using System.Text;

namespace de.BrileTia.Core
{
    /// <summary>
    /// How a <see cref="NumberBaseConverter"/> finds the value of a digit.
    /// </summary>
    public enum LookupType
    {
        /// <summary>
        /// A table indexed by the character.
        /// </summary>
        FastLookup,
        /// <summary>
        /// A search through the digit string.
        /// </summary>
        Search
    }

    /// <summary>
    /// Converts numbers to and from text in the base given by its digit string (e.g. "0123456789ABCDEF").
    /// </summary>
    public class NumberBaseConverter
    {
        private readonly string digits;
        private readonly bool ignoreCase;
        private readonly LookupType lookupType;
        private readonly Dictionary<char, int> table;

        public NumberBaseConverter(bool ignoreCase, LookupType lookupType, string digits)
        {
            if (string.IsNullOrEmpty(digits) || digits.Length < 2)
                throw new ArgumentException("At least two digits are needed.", nameof(digits));
            this.digits = digits;
            this.ignoreCase = ignoreCase;
            this.lookupType = lookupType;
            if (lookupType == LookupType.FastLookup)
            {
                table = new Dictionary<char, int>();
                for (int i = 0; i < digits.Length; i++)
                {
                    table[digits[i]] = i;
                    if (ignoreCase)
                    {
                        table[char.ToUpperInvariant(digits[i])] = i;
                        table[char.ToLowerInvariant(digits[i])] = i;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number base.
        /// </summary>
        public int Base => digits.Length;

        /// <summary>
        /// Gets the value of a digit or -1.
        /// </summary>
        public int GetDigitValue(char c)
        {
            if (table != null)
                return table.TryGetValue(c, out int v) ? v : -1;
            return ignoreCase ? digits.IndexOf(c.ToString(), StringComparison.OrdinalIgnoreCase) : digits.IndexOf(c);
        }

        public string ToString(ulong value)
        {
            var sb = new StringBuilder();
            do
            {
                sb.Insert(0, digits[(int)(value % (ulong)Base)]);
                value /= (ulong)Base;
            } while (value != 0);
            return sb.ToString();
        }

        public bool TryParse(string text, out ulong value)
        {
            value = 0;
            if (string.IsNullOrEmpty(text))
                return false;
            foreach (var c in text)
            {
                int d = GetDigitValue(c);
                if (d < 0)
                    return false;
                value = checked(value * (ulong)Base + (ulong)d);
            }
            return true;
        }

        public ulong Parse(string text)
        {
            if (!TryParse(text, out ulong value))
                throw new FormatException("'" + text + "' is no number of base " + Base + ".");
            return value;
        }
    }
}
