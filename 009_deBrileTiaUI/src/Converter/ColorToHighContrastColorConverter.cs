/*
 * Inverts the RGB channels of a color or solid brush while keeping alpha. It accepts the core
 * drawing Color, the WPF Color and SolidColorBrush, and returns the same kind of value. Inverting
 * twice restores the input, so ConvertBack simply calls Convert.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Media;
using de.BrileTia.Core.Drawing;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class ColorToHighContrastColorConverter : LSValueConverter
    {
        public static readonly ColorToHighContrastColorConverter Instance = new ColorToHighContrastColorConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Core.Drawing.Color)
            {
                Core.Drawing.Color color = (Core.Drawing.Color)value;
                // Each channel becomes 255 minus itself: (A 255, R 10, G 200, B 0) yields (255,
                // 245, 55, 255).
                return Core.Drawing.Color.FromARGB(color.A, (byte)(255 - color.R), (byte)(255 - color.G), (byte)(255 - color.B));
            }
            else if (value is System.Windows.Media.Color)
            {
                System.Windows.Media.Color color = (System.Windows.Media.Color)value;
                return System.Windows.Media.Color.FromArgb(color.A, (byte)(255 - color.R), (byte)(255 - color.G), (byte)(255 - color.B));
            }
            else if (value is System.Windows.Media.SolidColorBrush)
            {
                System.Windows.Media.Color color = ((System.Windows.Media.SolidColorBrush)value).Color;
                // A new brush is returned; the source brush is left unchanged.
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, (byte)(255 - color.R), (byte)(255 - color.G), (byte)(255 - color.B)));
            }

            // Any other type, null included, returns null.
            return null;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
