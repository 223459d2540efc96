/*
 * Turns a selected index into a background brush: light green above zero, otherwise the LightRed
 * application resource; converting back is unsupported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
	public class ComboBoxNotNullSlectedToBackgroundBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int Index = (int) value;
			// The value must be a boxed int; index 0 and -1 (no selection) both get LightRed.
			if(Index > 0) return Brushes.LightGreen;
			else return (SolidColorBrush) Application.Current.FindResource("LightRed");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
