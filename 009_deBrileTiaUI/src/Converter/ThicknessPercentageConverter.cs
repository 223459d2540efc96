/*
 * Scales each side of a Thickness, or of a uniform Thickness built from a double, by the matching
 * side of Percentage.
 */
using System;
using System.Globalization;
using System.Windows;

namespace de.BrileTia.UI.Converter
{
  public class ThicknessPercentageConverter : LSValueConverter
  {
    public Thickness Percentage { get; set; } = new Thickness(1d);

    public static new readonly ThicknessPercentageConverter Instance = new ThicknessPercentageConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var valueType = value.GetType();

      var valueThickness = new Thickness();
      // Only an exact Thickness or double is accepted; an int or any other type throws
      // ArgumentException.
      if(valueType == typeof(Thickness))
      {
        valueThickness = (Thickness)value;
      }
      else if (valueType == typeof(double))
      {
        valueThickness = new Thickness((double)value);
      }
      else
      {
        throw new ArgumentException();
      }

      // Example: 10 with Percentage (0.5, 1, 0.5, 1) gives (5, 10, 5, 10). The default Percentage
      // of 1 on every side returns the sides unchanged.
      return new Thickness(valueThickness.Left * Percentage.Left, valueThickness.Top * Percentage.Top, valueThickness.Right * Percentage.Right, valueThickness.Bottom * Percentage.Bottom);
    }
  }
}
