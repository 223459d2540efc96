using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace de.BrileTia.UI.Converter
{
    /// <summary>
    /// Base of this library's value converters; usable as a markup extension, which returns the
    /// converter itself.
    /// </summary>
    public abstract class LSValueConverter : MarkupExtension, IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Converters that only convert one way throw.
        /// </summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " can not convert back.");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
