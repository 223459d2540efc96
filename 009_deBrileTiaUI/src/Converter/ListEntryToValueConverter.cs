/*
 * Picks the element of a bound list at the index given as the converter parameter.
 */
using System;
using System.Collections;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
  public class ListEntryToValueConverter : LSValueConverter
  {
    public ListEntryToValueConverter() : base() { }

    public static new readonly ListEntryToValueConverter Instance = new ListEntryToValueConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var list = (IList)value;
      // The parameter must be a boxed int. An index below 0 or not below Count returns null, so a
      // three-item list gives null for 3.
      var parameterInt = (int)parameter;
      if(parameterInt >= list.Count || parameterInt < 0)
      {
        return null;
      }

      return list[parameterInt];
    }
  }
}
