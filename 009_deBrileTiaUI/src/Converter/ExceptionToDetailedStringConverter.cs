/*
 * Shows an exception as the string built by ToDetailedString. Any other value, including null,
 * passes through unchanged.
 */
using de.BrileTia.Core;
using System;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
  public sealed class ExceptionToDetailedStringConverter : LSValueConverter
  {
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is Exception exception)
      {
        return exception.ToDetailedString();
      }
      return value;
    }

    public static new readonly ExceptionToDetailedStringConverter Instance = new ExceptionToDetailedStringConverter();
  }
}
