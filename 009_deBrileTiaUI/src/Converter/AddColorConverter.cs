/*
 * Lays a foreground color over the configurable AddColor using the alpha "over" rule and returns
 * the composite color; there is no way back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
    /// <summary>
    /// See <see cref="http://en.wikipedia.org/wiki/Alpha_compositing#The_application_of_alpha_compositing_to_images"/>
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class AddColorConverter : LSValueConverter
    {
        public static readonly AddColorConverter Instance = new AddColorConverter();

        /// <summary>
        /// The background color that the converted color is laid over; opaque by default.
        /// </summary>
        public Color AddColor { get; set; } = Color.FromArgb(255, 64, 128, 255);

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed Color; null or another type throws on the cast.
            Color foreGround = (Color)value;
            Color result = new Color();

            // Alpha
            double foreAlpha = foreGround.A / 255.0;
            double addAlpha = AddColor.A / 255.0;
            // Combined coverage is 1 minus the product of both transparencies. With the opaque
            // default AddColor, addAlpha is 1 and the result is always opaque.
            double resultAlpha = 1 - (1 - foreAlpha) * (1 - addAlpha);
            // When both alphas are 0 the result alpha is 0, and the early return skips the channel
            // math, which would divide by resultAlpha = 0.
            result.A = (byte)Math.Round(resultAlpha * 255);

            // Alpha = 0
            if (result.A < 0.000001)
                return result;

            // Each channel is weighted by its alpha and divided by resultAlpha to give a
            // non-premultiplied value. Example: foreground R 255 at A 128 over the default (R 64,
            // A 255) gives 255·0.502 + 64·0.498 ≈ 159.9, rounded to 160.
            result.R = (byte)Math.Round((foreGround.R * foreAlpha) / resultAlpha + (((AddColor.R * addAlpha) * (1 - foreAlpha)) / resultAlpha));
            result.G = (byte)Math.Round((foreGround.G * foreAlpha) / resultAlpha + (((AddColor.G * addAlpha) * (1 - foreAlpha)) / resultAlpha));
            result.B = (byte)Math.Round((foreGround.B * foreAlpha) / resultAlpha + (((AddColor.B * addAlpha) * (1 - foreAlpha)) / resultAlpha));

            return result;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
