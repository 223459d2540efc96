/*
 * Opens a modal date picker window limited to the given range and blocks until it closes,
 * returning the chosen date.
 */
#region

using System;
using System.Windows;

#endregion

namespace de.BrileTia.Metro.Dialogs
{
    public class DatePickerDialog
    {
        public static DateTime? Show(string title, DateTime? startRange = null, DateTime? endRange = null,
            DateTime? selectedDate = null, bool canExitWithoutSelection = true, WindowStartupLocation startupLocation = WindowStartupLocation.CenterOwner, bool saveWindowStates = true)
        {
            var ds = new DatePickerDialogWindow(title, startRange, endRange, selectedDate, canExitWithoutSelection, startupLocation, saveWindowStates);
            var result = ds.ShowDialog();

            // Any outcome other than true yields null, and an accepted dialog may also return null
            // when leaving without a selection is allowed.
            if (result != true)
            {
                return null;
            }
            return ds.SelectedDate;
        }
    }
}
