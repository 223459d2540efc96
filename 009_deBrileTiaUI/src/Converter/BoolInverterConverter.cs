/*
 * Negates a boolean in both directions; ConvertBack reuses Convert because negation is its own
 * inverse. A non-bool value throws on the cast.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class BoolInverterConverter : LSValueConverter<BoolInverterConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
            => !((bool)value);
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value, targetType, parameter, culture);
    }
}
