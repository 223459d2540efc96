using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace de.BrileTia.UI.Converter
{
    /// <summary>
    ///     Allows to chain multiple ValueConverters in sequence.
    ///     The Binding's ValueConverter property can only accept a single IValueConverter. This Class allows to any number of
    ///     converters.
    /// </summary>
    public class ValueConverterGroup : List<IValueConverter>, IValueConverter
    {
        /// <summary>
        /// Each converter receives the previous converter's output; with an empty group the input
        /// value is returned unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Aggregate(value,
                (current, converter) => converter.Convert(current, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack must undo the chain in reverse order, so a copy is reversed to leave the
            // group's own order untouched.
            var reversed = new List<IValueConverter>(this);
            reversed.Reverse();
            return reversed.Aggregate(value,
                (current, converter) => converter.ConvertBack(current, targetType, parameter, culture));
        }
    }
}
