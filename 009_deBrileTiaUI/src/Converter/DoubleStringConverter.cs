/*
 * Formats a double for display and parses text back to a double. Both directions use a copy of the
 * current thread culture whose decimal separator is replaced by DotChar, and neither uses the
 * binding's culture argument.
 */
using System;
using System.Globalization;
using System.Threading;

namespace de.BrileTia.UI.Converter
{
  public class DoubleStringConverter : LSValueConverter
  {
    public int DecimalPlaces { get; set; } = 2;

    public CultureInfo CustomCulture
    {
      get
      {
        if (_CustomCulture == null)
        {
          // The culture is built once, on first access, so a later change to DotChar does not
          // reach the cached copy. Clone is used because it gives a writable NumberFormat, which
          // the current culture may not have.
          _CustomCulture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
          _CustomCulture.NumberFormat.NumberDecimalSeparator = DotChar;
        }

        return _CustomCulture;
      }
    }
    private CultureInfo _CustomCulture;

    public string DotChar { get; set; } = ",";
    public string Format { get; set; } = string.Empty;

    public DoubleStringConverter() { }

    public static new readonly DoubleStringConverter Instance = new DoubleStringConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var valueAsDouble = (double)value;
      // A negative DecimalPlaces skips rounding. Math.Round rounds midpoints to even, so 0.125
      // with 2 places gives 0.12. An empty Format then prints that result as "G" would.
      if (DecimalPlaces >= 0)
      {
        valueAsDouble = Math.Round(valueAsDouble, DecimalPlaces);
      }

      return valueAsDouble.ToString(Format, CustomCulture);
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var valueAsString = (string)value;
      var valueAsDouble = 0.0;
      // Any parse failure, including a null string, yields 0.0, which looks the same as an entered
      // zero.
      try
      {
        valueAsDouble = double.Parse(valueAsString, CustomCulture);
      }
      catch (Exception) { }

      return valueAsDouble;
    }
  }
}
