/*
 * Provides character classification and number parsing for managed strings and for raw pointers to
 * zero-terminated UTF-16 text. The pointer-based parsers start reading at an index and move it
 * past every digit they consume. They stop at the first character that is not a digit, which on a
 * zero-terminated string includes the terminator. The string overloads pin the string and forward
 * to these parsers, and the TryParse methods report success when at least one character was
 * consumed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace de.BrileTia.Core.Parser
{
    /// <summary>
    /// Provides a collection of parser worker functions for use with both, safe and unsafe native strings.
    /// </summary>
    public static class ParserHelpers
    {
        /// <summary>
        /// Returns the value of the char interpreted as Hex char.
        /// </summary>
        /// <param name="c">The character to interpret.</param>
        /// <returns>Returns the value of the char or <see langword="null"/> if the char provided does not represent a hex char.</returns>
        public static Int32? GetHexCharValue(Char c)
        {
            // Digits map by their offset from '0', so '7' yields 7.
            if (IsNumber(c))
            {
                return c - '0';
            }
            if (IsInRange(c, 'a', 'f'))
            {
                // Letters map to 10–15, so 'c' gives 2 + 10 = 12; uppercase letters are handled
                // the same way below.
                return c - 'a' + 10;
            }
            if (IsInRange(c, 'A', 'F'))
            {
                return c - 'A' + 10;
            }
            // Returning null instead of throwing lets callers use this as the stop condition of a
            // loop.
            return null;
        }

        /// <summary>
        /// Returns whether the character is in range alpah ('a-zA-Z').
        /// </summary>
        /// <param name="c">The character to verify.</param>
        public static Boolean IsAlpha(Char c)
        {
            // Only ASCII letters count; accented and other Unicode letters return false, unlike
            // Char.IsLetter.
            return IsInRange(c, 'A', 'Z') || IsInRange(c, 'a', 'z');
        }

        /// <summary>
        /// Returns whether the character is in range alnum ('a-zA-Z0-9').
        /// </summary>
        /// <param name="c">The character to verify.</param>
        public static Boolean IsAlphaNumeric(Char c)
        {
            return IsAlpha(c) || IsNumber(c);
        }

        /// <summary>
        /// Returns whether the character is a valid hex character ('0-9a-fA-F').
        /// </summary>
        /// <param name="c">The character to verify.</param>
        /// <returns><see langword="true"/> if valid, otherwise <see langword="false"/>.</returns>
        public static Boolean IsHexChar(Char c)
        {
            return IsNumber(c) || IsInRange(c, 'a', 'f') || IsInRange(c, 'A', 'F');
        }

        /// <summary>
        /// Returns whether the character is included in <paramref name="chars"/>.
        /// </summary>
        /// <param name="c">The character to look for.</param>
        /// <param name="chars">The characters to search.</param>
        public static Boolean IsIn(Char c, IList<Char> chars)
        {
            // A linear search; an empty list returns false.
            for (int i = 0; i < chars.Count; i++)
            {
                if (chars[i] == c)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether the character is included in <paramref name="chars"/>.
        /// </summary>
        /// <param name="c">The character to look for.</param>
        /// <param name="chars">The characters to search.</param>
        public static Boolean IsIn(Char c, params Char[] chars)
        {
            // The cast selects the IList overload, so this params overload does not call itself.
            return IsIn(c, (IList<Char>)chars);
        }

        /// <summary>
        /// Returns whether the character is between <paramref name="start"/> and <paramref name="end"/>.
        /// </summary>
        /// <param name="c">The character to verify.</param>
        /// <param name="start">The lower bound, inclusive.</param>
        /// <param name="end">The upper bound, inclusive.</param>
        public static Boolean IsInRange(Char c, Char start, Char end)
        {
            // A reversed range is reported only in debug builds; in release builds it matches
            // nothing.
            Debug.Assert(start <= end);
            return c >= start && c <= end;
        }

        /// <summary>
        /// Returns whether the character is a number ('0-9').
        /// </summary>
        /// <param name="c">The character to verify.</param>
        public static Boolean IsNumber(Char c)
        {
            return IsInRange(c, '0', '9');
        }

        /// <summary>
        /// Returns whether the character is a whitespace.
        /// </summary>
        /// <param name="c">The character to verify.</param>
        public static Boolean IsWhitespaceChar(Char c)
        {
            // Unlike the ASCII-only checks above, this accepts any Unicode whitespace, including
            // tabs, line breaks and the non-breaking space.
            return Char.IsWhiteSpace(c);
        }

        #region unsafe helpers

        /// <summary>
        /// Parses a hex-string and returns the <see cref="UInt64"/> value of it.
        /// </summary>
        /// <param name="str">The zero terminated string to parse.</param>
        /// <param name="i">The index to start at; it is advanced behind the parsed characters.</param>
        public static unsafe UInt64 ParseHexString(Char* str, ref Int32 i)
        {
            UInt64 res = 0;
            Int32? value;
            // Reads hex digits until the first non-hex character. Starting at i = 0, "1aZ" yields
            // 1, then 1*16+10 = 26, and leaves i at 2, pointing at 'Z'. A non-hex character such
            // as the terminator must come before the end of the memory.
            while ((value = GetHexCharValue(str[i])) != null)
            {
                // Beyond 16 hex digits the value wraps around modulo 2^64 in C#'s default
                // unchecked context.
                res *= 16;
                res += (UInt32)value.Value;
                i++;
            }
            return res;
        }

        /// <summary>
        /// Parses a string and returns the <see cref="Int64"/> value of it.
        /// </summary>
        /// <param name="str">The string to parse.</param>
        /// <param name="i">The index to start at; it is advanced behind the parsed characters.</param>
        public static unsafe Int64 ParseNumber(String str, ref Int32 i)
        {
            // A null string returns 0 and leaves i unchanged.
            return UnsafeToSafeHelper(str, ParseNumber, ref i);
        }

        /// <summary>
        /// Parses a string and returns the <see cref="Int64"/> value of it.
        /// </summary>
        /// <param name="str">The zero terminated string to parse.</param>
        /// <param name="i">The index to start at; it is advanced behind the parsed characters.</param>
        public static unsafe Int64 ParseNumber(Char* str, ref Int32 i)
        {
            var negative = false;
            Int64 value = 0;
            // Only a single leading minus is recognised; a plus sign or whitespace stops parsing
            // at once with 0.
            if (str[i] == '-')
            {
                i++;
                negative = true;
            }
            // Parsing "-42x" from i = 0: the minus moves i to 1, the digits 4 and 2 give 4*10+2 =
            // 42, parsing stops at 'x' with i = 3, and the sign turns the result into -42.
            while (IsNumber(str[i]))
            {
                value *= 10;
                value += (Int32)str[i] - '0';
                i++;
            }
            // The value is built as a positive number and negated at the end.
            if (negative)
            {
                value *= -1;
            }
            return value;
        }

        /// <summary>
        /// Tries to parse a hex-string and returns whether it succeeded. If it did, the result is returned via parameter value.
        /// </summary>
        /// <param name="str">The string to parse.</param>
        /// <param name="result">The parsed value.</param>
        public static unsafe Boolean TryParseHexString(String str, out UInt64 result)
        {
            // Any input that starts with a hex digit is accepted and trailing text is ignored, so
            // "ffzz" succeeds with 255.
            return TryParseHelper(str, ParseHexString, out result);
        }

        /// <summary>
        /// Tries to parse a string and returns whether it succeeded. If it did, the result is returned via parameter value.
        /// </summary>
        /// <param name="str">The string to parse.</param>
        /// <param name="result">The parsed value.</param>
        public static unsafe Boolean TryParseNumer(String str, out Int64 result)
        {
            // "12abc" succeeds with 12, while "abc", an empty string and null all fail with 0.
            var i = 0;
            result = UnsafeToSafeHelper(str, ParseNumber, ref i);
            return i > 0 && IsNumber(str[i - 1]);
        }

        private static Boolean TryParseHelper<T>(String str, UnsafeToSafeHelperCallbackFunction<T> func, out T result)
        {
            var i = 0;
            result = UnsafeToSafeHelper(str, func, ref i);
            // Success means the index moved; the value alone cannot show this, because 0 is a
            // valid result.
            return i > 0;
        }

        private static unsafe T UnsafeToSafeHelper<T>(String str, UnsafeToSafeHelperCallbackFunction<T> func, ref Int32 index)
        {
            if (str == null)
            {
                // Null yields the default of the type and leaves the index unchanged, which
                // TryParseHelper reports as failure.
                return default(T);
            }
            // Pinning keeps the string in place while the callback reads through the pointer. .NET
            // strings end with a zero character, so the parsers stop at the end even on an empty
            // string.
            fixed (char* s = str)
            {
                return func(s, ref index);
            }
        }
        #endregion
        /// <summary>
        /// Lets the safe wrappers accept the pointer-based ParseNumber and ParseHexString as method
        /// groups.
        /// </summary>
        private unsafe delegate T UnsafeToSafeHelperCallbackFunction<T>(Char* ptr, ref Int32 index);
    }
}
