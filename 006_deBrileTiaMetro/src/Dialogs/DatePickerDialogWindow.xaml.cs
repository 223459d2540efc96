/*
 * Window behind the date picker dialog: the constructor fills the button labels from localized
 * strings, sets the calendar's range and start date, and decides whether OK is enabled. The
 * buttons and the Return and Escape keys close the window by setting DialogResult, which the
 * caller reads together with SelectedDate.
 */
#region

using de.BrileTia.UI;
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Input;

#endregion

namespace de.BrileTia.Metro.Dialogs
{

    /// <summary>
    /// Interaktionslogik für DatePickerDialogWindow.xaml
    /// </summary>
    internal partial class DatePickerDialogWindow : DialogWindowBase
    {
        private readonly bool canExitWithoutSelection;

        /// <summary>
        /// The title is the only value passed as the window ID, so the saved size and position are
        /// kept separately for each title.
        /// </summary>
        internal DatePickerDialogWindow(string title, DateTime? startRange, DateTime? endRange, DateTime? selectedDate,
            bool canExitWithoutSelection, WindowStartupLocation startupLocation, bool saveWindowStates) : base(title, startupLocation, saveWindowStates, () => title)
        {
            InitializeComponent();
            okButton.Content = MetroStringReporter.TryFindResourceString(MetroString.Ok);
            cancelButton.Content = MetroStringReporter.TryFindResourceString(MetroString.Cancel);
            clearButton.Content = MetroStringReporter.TryFindResourceString(MetroString.Clear);
            date.DisplayDateStart = startRange;
            date.DisplayDateEnd = endRange;
            date.SelectedDate = selectedDate;
            this.canExitWithoutSelection = canExitWithoutSelection;
            // Called directly with null event args so that OK's enabled state matches the initial
            // date before any selection change happens.
            Date_SelectedDateChanged(this, null);


        }


        internal DateTime? SelectedDate
        { get { return date.SelectedDate; } }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            date.SelectedDate = null;
        }

        private void Date_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // OK stays enabled when leaving without a date is allowed; otherwise it needs a
            // selected date.
            okButton.IsEnabled = canExitWithoutSelection || SelectedDate.HasValue;

        }

        private void MetroWindow_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    DialogResult = false;
                    break;

                case Key.Return:
                    // Return accepts only while OK is enabled, so the keyboard keeps the same rule
                    // as the button.
                    if (okButton.IsEnabled)
                    {
                        DialogResult = true;
                    }
                    break;


            }

        }


        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }


}
