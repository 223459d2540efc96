/*
 * All is 1 | 2 = 3; the values combine as bits though no Flags attribute is set.
 */
namespace de.BrileTia.Infoman
{
    public enum InfomanSearchOptions
    {
        None = 0,
        SearchNetworkShares = 1,

        CheckVersions = 2,

        All = SearchNetworkShares | CheckVersions,
    }
}
