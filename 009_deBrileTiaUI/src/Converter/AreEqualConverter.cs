/*
 * Multi-value converter that yields true when at least two of the bound values are equal, or the
 * opposite when IsNot is set.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
    public partial class AreEqualConverter : IMultiValueConverter, IIsNot
    {
        public bool IsNot { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            for (int i = 0; i < values.Length; i++)
            {
                for (int j = 0; j < values.Length; j++)
                {
                    if (i == j)
                        continue;

                    // Reference equality catches two nulls and the same instance, and Equals
                    // covers boxed values and overridden equality. For ["a","b","a"] the pair
                    // (0,2) returns !IsNot.
                    if (values[i] == values[j] || (values[i] != null && values[i].Equals(values[j])))
                    {
                        return !IsNot;
                    }
                }
            }

            // Fewer than two values, or no equal pair, ends here and yields IsNot.
            return IsNot ? true : false;
        }
    }
}
