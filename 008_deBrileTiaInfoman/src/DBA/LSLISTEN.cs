/*
 * Status values for supplier claims. They cover what the supplier side and the customer side each
 * decided, which RMA request was made, and bit flags for the created, printed, fee and done
 * states.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    public enum LIEFREKLA_LIEFERANTSTATUS
    {
        NIX,
        UNERLEDIGT,
        ABGELEHNT,
        GUTSCHRIFT,
        ERSATZ,
        REPARATUR,
        ERLEDIGT,
        KOSTENVORANSCHLAG,
        /// <summary>
        /// MAX equals the last value, 7, and can serve as the upper bound of a valid status.
        /// </summary>
        MAX = KOSTENVORANSCHLAG
    };

    /// <summary>
    /// Uses the same names as LIEFREKLA_LIEFERANTSTATUS in another order: ERLEDIGT is 2 here and 6
    /// there, and ABGELEHNT is 5 here and 2 there. Map between the two by name.
    /// </summary>
    public enum LIEFREKLA_KUNDENSTATUS
    {
        NIX,
        UNBEARBEITET,
        ERLEDIGT,
        GUTSCHRIFT,
        ERSATZ,
        ABGELEHNT,
        REPARATUR,
        KOSTENVORANSCHLAG,
        MAX = KOSTENVORANSCHLAG,
        Reparaturangebot = REPARATUR,
        Kostenvoranschlag = KOSTENVORANSCHLAG
    }

    public enum LIEFREKLA_RMABITTE
    {
        NIX,
        KEINE,
        ALLES,
        GUTSCHRIFT,
        ERSATZ,
        REPARATUR,
        PRUEFUNG,
        MAX = PRUEFUNG,
        SolePrint = KEINE,
        AllPrint = ALLES,
        NoCall = GUTSCHRIFT,
        Replacement = ERSATZ,
        Repair = REPARATUR,
        Examination = PRUEFUNG
    }

    [Flags]
    public enum LIEFREKLA_STATUS
    {
        LEER = 0x0000,
        ANGELEGT = 0x0001,
        GUTSCHRIFT_NICHT_ERLAUBT = 0x0002,
        GUTSCHRIFT_GEDRUCKT = 0x0004,
        ERLEDIGUNG_GEDRUCKT = 0x0008,
        RECHNUNG_AN_LIEFERANT_GEDRUCKT = 0x0010,
        REKLAMATIONSGEBUEHR = 0x0020,
        REKLAMATIONSGEBUEHR_GEDRUCKT = 0x0040,
        REKLAMATIONSGEBUEHR_BEZAHLT = 0x0080,
        ERLEDIGT = 0x0100,
        /// <summary>
        /// Alias of ANGELEGT, the same bit 0x0001.
        /// </summary>
        LS_ERFASST = ANGELEGT
    };
}
