using de.BrileTia.Infoman.KassenDB;
using System;
using System.Globalization;
using System.Windows.Data;

namespace de.BrileTia.NetInfoman.Reparaturen
{
    /// <summary>
    /// Text of a repair status (<see cref="REPARATUR_STATUS"/>) for the list and its filter, as the
    /// receipt prints it; an archived repair shows the text of its status.
    /// </summary>
    public class StatusToStringConvter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is REPARATUR_STATUS status))
                return string.Empty;
            switch (status & ~REPARATUR_STATUS.GELOESCHT)
            {
                case REPARATUR_STATUS.FERTIG: return App.FindString("fertig");
                case REPARATUR_STATUS.ERFOLGT: return App.FindString("bearbeitet");
                case REPARATUR_STATUS.OFFEN: return App.FindString("unbearbeitet");
                case REPARATUR_STATUS.REP_ST_BEAUFTRAGT: return App.FindString("lieferantenreklamation");
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Short text of a repair type (<see cref="REPARATURTYP"/>) for the list and its filter, as the
    /// receipt prints it.
    /// </summary>
    public class ReparaturTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as REPARATURTYP?)
            {
                case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT: return App.FindString("kurzReparaturNichtBezahlt");
                case REPARATURTYP.REPTYP_NORMAL_BEZAHLT: return App.FindString("kurzReparaturBezahlt");
                case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                case REPARATURTYP.REPTYP_STORNO_BEZAHLT: return App.FindString("kurzReklamation");
                case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT: return App.FindString("kurzKostenvoranschlag");
                case REPARATURTYP.AN_REKLA_UEBERGEBEN: return App.FindString("lieferantenreklamation");
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
