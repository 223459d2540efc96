// Names of string resources, used with nameof so that a key is spelled as the dictionaries hold it.
internal static class StringTable
{
    internal const string hauptKundennummer = nameof(hauptKundennummer);
}

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    internal static class SR
    {
        internal const string derZusatzTextKannNichtGeladenWerden = nameof(derZusatzTextKannNichtGeladenWerden);
        internal const string derZusatzTextKannNichtGespiechertWerden = nameof(derZusatzTextKannNichtGespiechertWerden);
        internal const string fehler = nameof(fehler);
    }
}
