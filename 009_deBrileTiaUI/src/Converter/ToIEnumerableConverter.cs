/*
 * Wraps a single value, null included, in a one-element array. Going back, it takes the first
 * element of any sequence.
 */
using System;
using System.Collections;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
  public class ToIEnumerableConverter : LSValueConverter
  {
    public static new readonly ToIEnumerableConverter Instance = new ToIEnumerableConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return new object[] { value };
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // An empty or non-enumerable value gives null. A string is enumerable, so "abc" yields its
      // first char, 'a'.
      if (value is IEnumerable ienumerable)
      {
        foreach(var item in ienumerable)
        {
          return item;
        }
      }

      return null;
    }
  }
}
