/*
 * Joins the string forms of the non-null bound values with Seperator; ConvertBack is not
 * supported.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class ConnectStringsConverter : IMultiValueConverter
    {
        public string Seperator { get; set; } = " ";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string ret = string.Empty;

            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null)
                {
                    // Each value adds a trailing separator that is cut off below: ["a", null, "b"]
                    // builds "a b " and returns "a b".
                    ret += values[i].ToString() + Seperator;
                }
            }

            // When every value is null, ret is empty and shorter than a non-empty separator, so
            // nothing is trimmed. An empty ToString still adds a separator, so ["", "x"] gives "
            // x".
            if (ret.Length >= Seperator.Length)
            {
                ret = ret.Substring(0, ret.Length - Seperator.Length);
            }

            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
