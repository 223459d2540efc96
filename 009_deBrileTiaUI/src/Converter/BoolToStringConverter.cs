/*
 * Maps true, false and null to three configurable texts, with German defaults, and parses those
 * texts back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class BoolToStringConverter : LSValueConverter
    {
        public string TrueString { get; set; } = "Ja";
        public string FalseString { get; set; } = "Nein";
        public string NullString { get; set; } = "Nicht festgelegt";

        public static readonly BoolToStringConverter Instance = new BoolToStringConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-bool values become null here and display as NullString.
            bool? bValue = value as bool?;

            if (bValue == true) return TrueString;
            else if (bValue == false) return FalseString;
            else return NullString;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string stringValue = value as string;

            // The texts are checked in the order true, false, null, so when two texts are equal
            // the earlier meaning wins. Text matching none of them throws ArgumentException.
            if (TrueString == stringValue)
                return true;
            else if (FalseString == stringValue)
                return false;
            else if (stringValue == NullString)
                return null;

            throw new ArgumentException();
        }
    }
}
