/*
 * Turns a value into display text: strings pass through, enums use GetDescription, object
 * sequences are joined with " | ", and everything else uses ToString. Null stays null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public class ToStringConverter : LSValueConverter
  { 
    public ToStringConverter() : base() { }

    public static new readonly ToStringConverter Instance = new ToStringConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if(value == null)
      {
        return null;
      }

      if(value is string stringValue)
      {
        return stringValue;
      }

      if(value is Enum enumValue)
      {
        return enumValue.GetDescription();
      }

      // Covariance lets a List<string> match here, giving "a | b" for two items, but a List<int>
      // does not match and falls back to ToString.
      if(value is IEnumerable<object> listObject)
      {
        return string.Join(" | ", listObject);
      }

      return value.ToString();
    }
  }
}
