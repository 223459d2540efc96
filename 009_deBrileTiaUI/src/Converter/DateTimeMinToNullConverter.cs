/*
 * Replaces DateTime.MinValue with null and passes other dates through unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class DateTimeMinToNullConverter : LSValueConverter
    {
        public static readonly DateTimeMinToNullConverter Instance = new DateTimeMinToNullConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Because of the as-cast, non-DateTime values, null included, also come out as null.
            DateTime? dt = value as DateTime?;

            if (dt.HasValue && dt.Value == DateTime.MinValue)
            {
                dt = null;
            }

            return dt;
        }
    }
}
