/*
 * Inherits all range-picker behaviour and only swaps the default style key, so WPF looks up a
 * style keyed to DateRangePicker.
 */
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.Metro.Controls
{
    public class DateRangePicker : DateTimeRangePicker
    {
        static DateRangePicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DateRangePicker), new FrameworkPropertyMetadata(typeof(DateRangePicker)));
        }
    }

}
