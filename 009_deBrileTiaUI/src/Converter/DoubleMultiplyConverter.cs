/*
 * Multiplies a double by Faktor and divides it back, so the two directions undo each other for a
 * nonzero factor. Instance leaves values unchanged and Instance0Dot5 halves them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class DoubleMultiplyConverter : LSValueConverter
    {
        public double Faktor { get; set; } = 1;

        public static readonly DoubleMultiplyConverter Instance = new DoubleMultiplyConverter();
        public static readonly DoubleMultiplyConverter Instance0Dot5 = new DoubleMultiplyConverter { Faktor = 0.5 };

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value * Faktor;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 5.0 with Faktor 0.5 returns 10.0. A Faktor of 0 gives infinity or NaN under double
            // division.
            return (double)value / Faktor;
        }
    }
}
