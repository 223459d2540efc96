/*
 * Tests whether a value's string form is null, empty or only whitespace, with IsNot inverting the
 * answer.
 */
using System;
using System.Globalization;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public class IsEmptyStringConverter : LSValueConverter, IIsNot
  {
    public bool IsNot { get; set; }

    public IsEmptyStringConverter() : base() { }

    public static new readonly IsEmptyStringConverter Instance = new IsEmptyStringConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Any object is checked through its ToString: 0 gives "0" and is not empty, while "  " is.
      var currentIsEmpty = string.IsNullOrWhiteSpace(value?.ToString());

      if (IsNot == true)
      {
        currentIsEmpty = !currentIsEmpty;
      }

      return currentIsEmpty;
    }
  }
}
