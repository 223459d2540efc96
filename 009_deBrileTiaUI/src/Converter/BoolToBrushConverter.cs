/*
 * Maps a nullable boolean to one of three configurable brushes for one-way bindings; ConvertBack
 * throws NotSupportedException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Media;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class BoolToBrushConverter : LSValueConverter
    {
        public Brush TrueBrush { get; set; } = Brushes.LightGreen;
        public Brush FalseBrush { get; set; } = Brushes.PaleVioletRed;
        /// <summary>
        /// Unset by default, so null or non-bool values yield a null brush.
        /// </summary>
        public Brush NullBrush { get; set; }

        public static readonly BoolToBrushConverter Instance = new BoolToBrushConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast turns any non-bool value into null, so that value falls to NullBrush
            // instead of throwing.
            bool? bValue = value as bool?;

            if (bValue == true)
                return TrueBrush;
            else if (bValue == false)
                return FalseBrush;
            else
                return NullBrush;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
