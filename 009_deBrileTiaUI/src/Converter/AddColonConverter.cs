/*
 * Appends a trailing colon to string values for display and strips one on the way back. Any
 * non-string value, null included, passes through unchanged in both directions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class AddColonConverter : LSValueConverter
    {
        public static readonly AddColonConverter Instance = new AddColonConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value as string;

            if (str == null)
                return value;

            // "Name" becomes "Name:", while "Name:" is returned as is, so no second colon appears.
            // An empty string becomes ":".
            if (str.Length > 0 && str[str.Length - 1] == ':')
                return str;

            return str + ":";
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value as string;

            if (str == null)
                return value;

            // Only one trailing colon is removed, so "a::" comes back as "a:".
            if (str.Length == 0)
                return str;

            if (str[str.Length - 1] != ':')
                return str;

            return str.Substring(0, str.Length - 1);
        }
    }
}
