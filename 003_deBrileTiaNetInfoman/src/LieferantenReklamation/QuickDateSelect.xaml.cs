using System;
using System.Windows;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
    /// <summary>
    /// Picks one day between <c>min</c> and <c>max</c> (the bounds of a date-range filter).
    /// </summary>
    public partial class QuickDateSelect : Window
    {
        public QuickDateSelect(DateTime min, DateTime max)
        {
            InitializeComponent();
            calendar.DisplayDateStart = min.Date;
            calendar.DisplayDateEnd = max.Date;
        }

        public DateTime SelectedDate { get; private set; }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (calendar.SelectedDate == null)
                return;
            SelectedDate = calendar.SelectedDate.Value;
            DialogResult = true;
        }
    }
}
