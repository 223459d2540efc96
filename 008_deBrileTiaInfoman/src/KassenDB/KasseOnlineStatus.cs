/*
 * Connection states of a till, numbered 0 to 3 in declared order.
 */
namespace de.BrileTia.Infoman.KassenDB
{
    public enum KasseOnlineStatus
    {
        OFFLINE,
        ONLINE,
        BACKOFFICE,
        OnlineWeilKeinInternetZugriff
    }
}
