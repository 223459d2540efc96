/*
 * Reduces a value to one line of text by passing its string form through
 * ReplaceWhiteSpaceCharsWithSpace.
 */
using System;
using System.Globalization;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public class MultilineStringToSingleLineStringConverter : LSValueConverter
  {
    public MultilineStringToSingleLineStringConverter() : base() { }

    public static new readonly MultilineStringToSingleLineStringConverter Instance = new MultilineStringToSingleLineStringConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var valueAsString = value as string;
      if(valueAsString == null)
      {
        if (value == null) //TargetNullValue ist auch null
        {
          return null;
        }
        // Non-string values are turned into text first, so an int 42 is handled as "42".
        valueAsString = value.ToString();
      }

      return valueAsString.ReplaceWhiteSpaceCharsWithSpace();
    }
  }
}
