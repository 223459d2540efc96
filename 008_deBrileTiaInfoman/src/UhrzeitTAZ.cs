using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman
{
    /// <summary>
    /// A time of day of the time recording (LSTaz), in minutes after midnight; the time-of-day
    /// counterpart of <see cref="Datum"/>. NetInfoman's CSV export writes it as "HH:mm".
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UhrzeitTAZ
    {
        private short minuten;

        public static explicit operator UhrzeitTAZ(DateTime zeit)
        {
            return new UhrzeitTAZ { minuten = (short)(zeit.Hour * 60 + zeit.Minute) };
        }

        public static implicit operator TimeSpan(UhrzeitTAZ uhrzeit)
        {
            return TimeSpan.FromMinutes(uhrzeit.minuten);
        }

        public override string ToString()
        {
            return ((TimeSpan)this).ToString(@"hh\:mm");
        }
    }
}
