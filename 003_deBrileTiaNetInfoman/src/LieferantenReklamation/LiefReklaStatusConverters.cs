using System;
using System.Globalization;
using System.Windows.Data;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
    /// <summary>
    /// Text of a claim status value for the list and the printouts: the names of the value (each
    /// set flag of a flags value), underscores as spaces.
    /// </summary>
    public abstract class LiefReklaEnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().Replace('_', ' ') ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>The claim's status flags (LIEFREKLA_STATUS).</summary>
    public class LieferantenStatusToStringConverter : LiefReklaEnumToStringConverter
    {
    }

    /// <summary>The supplier's answer (LIEFREKLA_LIEFERANTSTATUS).</summary>
    public class LiefReklaStatusToStringConverter : LiefReklaEnumToStringConverter
    {
    }

    /// <summary>The state towards the customer (LIEFREKLA_KUNDENSTATUS).</summary>
    public class LieferReklaKundenStatusToStringConverter : LiefReklaEnumToStringConverter
    {
    }
}
