using System.Globalization;
using System.Linq;

namespace de.BrileTia.Infoman.IMTextDefs
{
    /// <summary>
    /// Number texts as Infoman prints them: decimal comma and point as thousands separator.
    /// </summary>
    public static class Textdefs
    {
        private static readonly NumberFormatInfo Format = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = ".", NegativeSign = "-" };

        /// <summary>
        /// Text of a fixed-point number, e.g. (123456, 2, 1) gives "1.234,56".
        /// </summary>
        /// <param name="value">the number in units of the last decimal place (cents for 2 decimals)</param>
        /// <param name="decimals">decimal places</param>
        /// <param name="tsdpoint">not 0: with thousands separator</param>
        public static string ZahlToString(int value, int decimals, int tsdpoint)
        {
            decimal zahl = value;
            for (int i = 0; i < decimals; i++)
                zahl /= 10;
            return zahl.ToString((tsdpoint != 0 ? "N" : "F") + decimals, Format);
        }

        /// <summary>
        /// Groups a number text by three digits with points, e.g. "1234567" gives "1.234.567"; other texts stay as they are.
        /// </summary>
        public static string StringToThreeDigitPointString(string text)
        {
            if (string.IsNullOrEmpty(text) || !text.All(char.IsDigit))
                return text;
            for (int i = text.Length - 3; i > 0; i -= 3)
                text = text.Insert(i, ".");
            return text;
        }
    }
}
