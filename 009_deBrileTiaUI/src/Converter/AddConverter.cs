/*
 * Adds the numeric binding parameter to the value and subtracts it on the way back, both after
 * ChangeType to double. With parameter 2, the value 5 becomes 7.0 and 7 returns to 5.0.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class AddConverter : LSValueConverter
    {
        public static readonly AddConverter Instance = new AddConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ChangeType<double>() + parameter.ChangeType<double>();
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ChangeType<double>() - parameter.ChangeType<double>();
        }
    }
}
