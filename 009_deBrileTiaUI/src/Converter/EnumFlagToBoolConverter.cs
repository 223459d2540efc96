/*
 * Binds one flag of a flags enum to a bool. Convert tests the flag and remembers the whole enum
 * value. ConvertBack sets or clears only that flag in the remembered value, so Convert must first
 * have run on the same instance.
 */
using System;
using System.Globalization;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public class EnumFlagToBoolConverter : LSValueConverter
  {
    private Enum lastValue;

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null || parameter == null)
      {
        return false;
      }

      if (value.GetType().IsEnum == false)
      {
        throw new ArgumentException("value is not of type enum!");
      }

      if (parameter.GetType().IsEnum == false)
      {
        throw new ArgumentException("parameter is not of type enum!");
      }

      // The value is remembered so ConvertBack can keep the other flags. HasFlag throws when the
      // parameter is of a different enum type.
      lastValue = (Enum)value;
      return lastValue.HasFlag((Enum)parameter);
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var valueAsBool = (bool)value;

      // Without a converted value yet, no other flag is set.
      var lastValueAsInt64 = lastValue?.ChangeType<Int64>() ?? 0;
      var parameterAsInt64 = ((Enum)parameter).ChangeType<Int64>();

      // Example: last value 5 (binary 101) and parameter 4 give 5 & ~4 = 1. True then gives 1 | 4
      // = 5, and false leaves 1.
      var result = lastValueAsInt64 & ~parameterAsInt64;
      if (valueAsBool == true)
      {
        result = result | parameterAsInt64;
      }

      return result.ChangeType(targetType);
    }

    public EnumFlagToBoolConverter() { }

    // A new converter on each use, as ConvertBack rebuilds from the value its own binding last converted.
    public static new EnumFlagToBoolConverter Instance => new EnumFlagToBoolConverter();
  }
}
