/*
 * Wraps a value's string form between Prefix and Suffix, each joined to the value through its
 * separator string.
 */
using System;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
  public class PrefixSuffixConverter : LSValueConverter
  {
    public string Prefix { get; set; }
    public string PrefixSpaceSeperator { get; set; }
    public string Suffix { get; set; }
    public string SuffixSpaceSeperator { get; set; }

    public PrefixSuffixConverter() : base() { }

    public static new readonly PrefixSuffixConverter Instance = new PrefixSuffixConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var valueString = "";
      if(value != null)
      {
        valueString = value.ToString();
      }

      // Unset parts are null and join as empty text. Prefix "Total:", PrefixSpaceSeperator " " and
      // value 5 give "Total: 5", and a null value leaves only the surrounding parts.
      return Prefix + PrefixSpaceSeperator + valueString + SuffixSpaceSeperator + Suffix;
    }
  }
}
