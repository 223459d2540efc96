/*
 * Maps an enum value to true when it equals any name listed in the converter parameter, split at
 * MultiParameterSplitChar. Converting back yields the first listed member for true and the zero
 * value otherwise.
 */
using System;
using System.Globalization;
using System.Windows;

namespace de.BrileTia.UI.Converter
{
  public class EnumToBoolConverter : LSValueConverter
  {
    public char MultiParameterSplitChar { get; set; } = '|';

    public EnumToBoolConverter() { }

    public static new readonly EnumToBoolConverter Instance = new EnumToBoolConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var parameterString = parameter as string;
      if (parameterString == null)
      {
        return false;
      }

      var splittedParameterStrings = parameterString.Split(this.MultiParameterSplitChar);

      // Values without a single named member, such as combined flags, are false here before any
      // name is parsed. Enum.Parse below throws on a name the enum does not have.
      if (Enum.IsDefined(value.GetType(), value) == false)
      {
        return false;
      }

      foreach (var splittedParameterString in splittedParameterStrings)
      {
        // Example: with parameter "Red|Green" and value Green, "Red" does not match and "Green"
        // does, so the result is true.
        if (Enum.Parse(value.GetType(), splittedParameterString).Equals(value))
        {
          return true;
        }
      }

      return false;
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var valueAsBool = (bool)value;
      var parameterString = parameter as string;
      if (valueAsBool == false || parameterString == null)
      {
        // Parsing "0" gives the enum's zero value even when no member is defined for it. When
        // targetType is not an enum, the parse throws and the binding gets UnsetValue instead.
        try
        {
          return Enum.Parse(targetType, "0");
        }
        catch (Exception) { }

        return DependencyProperty.UnsetValue;
      }

      // Only the first split name of the parameter is parsed here.
      return Enum.Parse(targetType, parameterString.Split(this.MultiParameterSplitChar)[0]);
    }
  }
}
