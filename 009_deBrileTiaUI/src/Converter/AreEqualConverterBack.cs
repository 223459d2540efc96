using System;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
    public partial class AreEqualConverter
    {
        /// <summary>
        /// Equality can't be turned back into the values.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
