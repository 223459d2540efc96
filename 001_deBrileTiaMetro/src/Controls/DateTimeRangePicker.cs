/*
 * A WPF range picker control that holds a nullable start date, end date and two display bounds as
 * dependency properties, together with the event args it raises. Both selected-date properties
 * bind two-way by default. They share one change callback, which reports the current start and end
 * together through SelectedDateChanged, whichever of the two changed. The display bounds have no
 * callback, so changing them raises nothing. The default style key override makes WPF use a style
 * keyed to this type for the visual template.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.Metro.Controls
{
    /// <summary>
    /// Snapshot of both ends, taken when the event is raised; either end may be null.
    /// </summary>
    public class DateRangeEventArgs : EventArgs
    {
        public DateRangeEventArgs(DateTime? start, DateTime? end)
        {
            Start = start;
            End = end;
        }

        public DateTime? End { get; }
        public DateTime? Start { get; }
    }

    public class DateTimeRangePicker : Control
    {
        public static readonly DependencyProperty DisplayDateEndProperty =
                DependencyProperty.Register("DisplayDateEnd", typeof(DateTime?), typeof(DateTimeRangePicker));

        public static readonly DependencyProperty DisplayDateStartProperty =
                DependencyProperty.Register("DisplayDateStart", typeof(DateTime?), typeof(DateTimeRangePicker));

        public static readonly DependencyProperty SelectedEndDateProperty =
                DependencyProperty.Register("SelectedEndDate", typeof(DateTime?), typeof(DateTimeRangePicker),
                        new FrameworkPropertyMetadata(null,
                                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                 new PropertyChangedCallback(SelectedDateProperty_Changed)));

        public static readonly DependencyProperty SelectedStartDateProperty =
                DependencyProperty.Register("SelectedStartDate", typeof(DateTime?), typeof(DateTimeRangePicker),
                        new FrameworkPropertyMetadata(null,
                                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                new PropertyChangedCallback(SelectedDateProperty_Changed)));

        static DateTimeRangePicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DateTimeRangePicker), new FrameworkPropertyMetadata(typeof(DateTimeRangePicker)));
        }

        public event EventHandler<DateRangeEventArgs> SelectedDateChanged;

        public DateTime? DisplayDateEnd
        {
            get { return (DateTime?)GetValue(DisplayDateEndProperty); }
            set { SetValue(DisplayDateEndProperty, value); }
        }

        public DateTime? DisplayDateStart
        {
            get { return (DateTime?)GetValue(DisplayDateStartProperty); }
            set { SetValue(DisplayDateStartProperty, value); }
        }

        public DateTime? SelectedEndDate
        {
            get { return (DateTime?)GetValue(SelectedEndDateProperty); }
            set
            {
                SetValue(SelectedEndDateProperty, value);
            }
        }

        public DateTime? SelectedStartDate
        {
            get { return (DateTime?)GetValue(SelectedStartDateProperty); }
            set
            {
                SetValue(SelectedStartDateProperty, value);
            }
        }

        /// <summary>
        /// Runs only when a selected date's effective value actually changes. Setting start and
        /// then end raises the event twice, and the first time it carries the new start with the
        /// old end.
        /// </summary>
        private static void SelectedDateProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTimeRangePicker control = (DateTimeRangePicker)d;

            // The null check skips building the args when nobody is subscribed.
            if (control.SelectedDateChanged != null)
                control.SelectedDateChanged(control, new DateRangeEventArgs(control.SelectedStartDate, control.SelectedEndDate));
        }
    }

}
