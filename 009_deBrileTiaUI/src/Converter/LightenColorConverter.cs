/*
 * Scales the red, green and blue channels of a Color by Faktor and keeps alpha as it is.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public class LightenColorConverter : LSValueConverter
  {
    public double Faktor { get; set; } = 1.0;

    public LightenColorConverter() : base() { }

    public static new readonly LightenColorConverter Instance = new LightenColorConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var fromColor = (Color)value;

      // Each product goes through ToClampedByte. With Faktor 1.5, R 100 becomes 150.0 before that
      // conversion, and a Faktor below 1 darkens the color.
      return Color.FromArgb(fromColor.A, (fromColor.R * Faktor).ToClampedByte(), (fromColor.G * Faktor).ToClampedByte(), (fromColor.B * Faktor).ToClampedByte());
    }
  }
}
