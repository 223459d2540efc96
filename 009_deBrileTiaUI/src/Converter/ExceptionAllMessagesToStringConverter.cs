/*
 * Shows an exception as the string built by GetAllMessages. Any other value, including null,
 * passes through unchanged.
 */
using de.BrileTia.Core;
using System;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
  public sealed class ExceptionAllMessagesToStringConverter : LSValueConverter
  {
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if(value is Exception exception)
      {
        return exception.GetAllMessages();
      }
      return value;
    }

    public static new readonly ExceptionAllMessagesToStringConverter Instance = new ExceptionAllMessagesToStringConverter();
  }
}
