using NativeVerkauferDBA = de.BrileTia.Infoman.Native.DBA.VerkauferDBA.NativeMethods;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Extra data of the salespersons, kept beside their feature list (<see cref="MERKMALTYPE.VERKAEUFER"/>).
    /// </summary>
    public static class VerkauferDBA
    {
        /// <summary>
        /// Loads the extra data of salesperson <paramref name="nr"/>; leaves <paramref name="zusatz"/> empty when there is none.
        /// </summary>
        public static bool LoadVerkauferZusatz(int nr, ref VERKAEUFERZUSATZ zusatz)
            => NativeVerkauferDBA.VERKAUFERDBA_LoadVerkauferZusatz(nr, ref zusatz);
    }
}
