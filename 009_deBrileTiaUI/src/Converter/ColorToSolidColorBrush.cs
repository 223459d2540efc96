/*
 * Wraps a WPF Color in a new SolidColorBrush, using UseColorOnNull when the value is null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Media;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class ColorToSolidColorBrush : LSValueConverter
    {
        public static readonly ColorToSolidColorBrush Instance = new ColorToSolidColorBrush();

        /// <summary>
        /// Unless set, this is default(Color).
        /// </summary>
        public Color UseColorOnNull { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                value = UseColorOnNull;
            }

            // A non-null value that is not a boxed Color throws on the cast.
            return new SolidColorBrush((Color)value);
        }
    }
}
