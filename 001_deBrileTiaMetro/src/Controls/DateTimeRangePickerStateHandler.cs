/*
 * Saves and restores a DateTimeRangePicker's selected start and end dates as a serializable state
 * element, which the base handler class plugs into the window-state framework.
 */
using System;
using System.Diagnostics;
using System.Windows;
using de.BrileTia.UI.SaveWindowState;
using de.BrileTia.Metro.Controls;
using de.BrileTia.UI.SaveWindowState.PredefinedElements;

namespace de.BrileTia.Metro.Controls
{
    [Serializable]
    [DebuggerDisplay("{Key}: {StartDate} <-> {EndDate}")]
    public class DateTimeRangePickerStateElement : StateElement
    {
        public DateTime? EndDate { get; set; }
        public DateTime? StartDate { get; set; }

    }

    class DateTimeRangePickerStateHandler : FrameworkElementHandlerBase<DateTimeRangePicker, DateTimeRangePickerStateElement>
    {
        protected override DateTimeRangePickerStateElement Get(DateTimeRangePicker obj)
        {
            return new DateTimeRangePickerStateElement()
            {
                StartDate = obj.SelectedStartDate,
                EndDate = obj.SelectedEndDate
            };
        }

        /// <summary>
        /// Start is set before end, and each assignment raises SelectedDateChanged on its own. A
        /// null element leaves the current selection untouched.
        /// </summary>
        protected override void Restore(DateTimeRangePicker obj, DateTimeRangePickerStateElement data)
        {
            if (data == null)
                return;
            obj.SelectedStartDate = data.StartDate;
            obj.SelectedEndDate = data.EndDate;
        }
    }

}
