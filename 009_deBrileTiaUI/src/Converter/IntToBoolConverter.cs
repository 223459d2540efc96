/*
 * Maps one chosen int, TrueValue, to true and every other value to false. It maps a bool back to
 * TrueValue or FalseValue.
 */
using System;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
  public class IntToBoolConverter : LSValueConverter
  {
    public int FalseValue { get; set; } = 0;
    public int TrueValue { get; set; } = 1;

    public IntToBoolConverter() { }

    public static new readonly IntToBoolConverter Instance = new IntToBoolConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Only a boxed int equal to TrueValue is true. A long 1, a string, null or any other int
      // gives false.
      if (value is int valueInt && valueInt == TrueValue)
      {
        return true;
      }

      return false;
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var valueAsBool = value as bool?;
      // Null or a non-bool value counts as false and returns FalseValue.
      if (valueAsBool.GetValueOrDefault() == true)
      {
        return TrueValue;
      }

      return FalseValue;
    }
  }
}
