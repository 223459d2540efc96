/*
 * Maps a nullable boolean to the Visibility values held by the base class and back. The shared
 * Instance uses the base defaults, and InstanceNot uses an inverted mapping.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;

namespace de.BrileTia.UI.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class BoolToVisibilityConverter : ToVisibilityConverterBase
    {
        public static readonly BoolToVisibilityConverter Instance = new BoolToVisibilityConverter();
        /// <summary>
        /// Inverted mapping: false shows the element, true collapses it, and null hides it while
        /// keeping its layout space.
        /// </summary>
        public static readonly BoolToVisibilityConverter InstanceNot = new BoolToVisibilityConverter
        {
            FalseVisibility = Visibility.Visible,
            TrueVisibility = Visibility.Collapsed,
            NullVisibility = Visibility.Hidden
        };
        
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-bool values become null and take NullVisibility.
            bool? bValue = value as bool?;

            if (bValue == true)
            {
                return TrueVisibility;
            }
            else if (bValue == false)
            {
                return FalseVisibility;
            }
            else
            {
                return NullVisibility;
            }
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values are matched in the order true, false, null, so if two settings share a
            // Visibility the first wins. A Visibility that matches none of them throws
            // ArgumentException.
            Visibility visValue = (Visibility)value;

            if (visValue == TrueVisibility)
                return true;
            else if (visValue == FalseVisibility)
                return false;
            else if (visValue == NullVisibility)
                return null;

            throw new ArgumentException();
        }
    }
}
