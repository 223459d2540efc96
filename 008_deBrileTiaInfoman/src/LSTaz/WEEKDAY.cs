/*
 * Monday is 0 and Sunday is 6, unlike System.DayOfWeek where Sunday is 0. Convert with ((int)day +
 * 6) % 7, so Sunday 0 gives 6.
 */
namespace de.BrileTia.Infoman.LSTaz
{
    public enum WEEKDAY
    {
        MONDAY,
        TUESDAY,
        WEDNESDAY,
        THURSDAY,
        FRIDAY,
        SATURDAY,
        SUNDAY
    }
}
