/*
 * Reduces a Thickness to the mean of its four sides as a single double.
 */
using System;
using System.Globalization;
using System.Windows;

namespace de.BrileTia.UI.Converter
{
  public class ThicknessToDoubleAverageConverter : LSValueConverter
  {
    public static new readonly ThicknessToDoubleAverageConverter Instance = new ThicknessToDoubleAverageConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var thickness = (Thickness)value;

      // Example: sides 1, 2, 3 and 6 average to 3.0.
      return (thickness.Bottom + thickness.Top + thickness.Left + thickness.Right) / 4.0;
    }
  }
}
