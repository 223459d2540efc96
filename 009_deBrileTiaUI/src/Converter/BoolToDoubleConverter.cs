/*
 * Turns a boolean into one of two configurable doubles and back; by default true maps to positive
 * infinity and false to 0.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class BoolToDoubleConverter : LSValueConverter
    {
        public double TrueValue { get; set; } = double.PositiveInfinity;
        public double FalseValue { get; set; }

        public static readonly BoolToDoubleConverter Instance = new BoolToDoubleConverter();
        
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? TrueValue : FalseValue;
        }

        /// <summary>
        /// Only an exact match with TrueValue gives true; any other double, for example 3.0, gives
        /// false. The value must be a boxed double.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value == TrueValue;
        }
    }
}
