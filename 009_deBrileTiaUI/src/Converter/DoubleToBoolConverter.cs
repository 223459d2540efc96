/*
 * Compares a bound int or double with a number passed as the binding parameter, using the
 * comparison chosen by Type, and returns the boolean result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class DoubleToBoolConverter : LSValueConverter
    {
        public DoubleToBoolConverterType Type { get; set; }

        public static readonly DoubleToBoolConverter Instance = new DoubleToBoolConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing parameter, a missing value or a value of another type yields null rather
            // than false.
            if (parameter == null || value == null || !(value is int || value is double)) return null;

            // The parameter is parsed from its text with the current thread culture, not with the
            // culture argument.
            double num = double.Parse(parameter.ToString());

            double tempval = System.Convert.ToDouble(value);

            switch (Type)
            {
                case DoubleToBoolConverterType.Equal:
                    return (num == tempval);

                // The parameter sits on the left, so GreaterThan asks whether the value exceeds
                // it: parameter 5 and value 7 give 5 < 7, which is true.
                case DoubleToBoolConverterType.GreaterThan:
                    return (num < tempval);

                case DoubleToBoolConverterType.EqualOrGreaterThan:
                    return (num <= tempval);

                case DoubleToBoolConverterType.LessThan:
                    return (num > tempval);

                case DoubleToBoolConverterType.EqualOrLessThan:
                    return (num >= tempval);

                // A Type outside the five listed cases also yields null.
                default:
                    break;
            }
            
            return null;
        }
    }
}
