using System.IO;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Implementation of DatenbankBase that relays all calls to a predefined set of functions (RelayDatenbankFunctions)
    /// </summary>
    /// <typeparam name="T">the record type</typeparam>
    /// <typeparam name="THeader">the header type</typeparam>
    public class RelayDatenbank<T, THeader> : DatenbankBase<T, THeader> where T : struct where THeader : struct
    {
        /// <summary>
        /// The function to access the Database
        /// </summary>
        public RelayDatenbankFunctions DBFunctions { get; }

        /// <summary>
        /// The maximum size of the database
        /// </summary>
        public override int MaxSize => DBFunctions.GetMaxSize();

        /// <summary>
        /// The relayed database that relays all calls to a predefined set of functions (RelayDatenbankFunctions)
        /// </summary>
        /// <param name="functions">the functions that relaylike the original native mehtods to access the database</param>
        /// <param name="cacheOptions">The cache options for this database</param>
        public RelayDatenbank(RelayDatenbankFunctions functions, CacheOptions cacheOptions = null) : base(cacheOptions)
        {
            DBFunctions = functions;
        }

        /// <summary>
        /// Clones the current database and sets specified cache options to it
        /// </summary>
        /// <param name="cacheOptions">the new options to set. Is ignored if <paramref name="useOriginalCacheOptions"/> is set to true</param>
        /// <param name="useOriginalCacheOptions">useful to not need to re-specify the cache options</param>
        public override DatenbankBase<T, THeader> Clone(CacheOptions cacheOptions, bool useOriginalCacheOptions = false)
        {
            return new RelayDatenbank<T, THeader>(DBFunctions, useOriginalCacheOptions ? CacheOptions : cacheOptions);
        }

        /// <summary>
        /// -ForChild-
        /// The implementation that the current Class requires. Is used in Open func
        /// </summary>
        protected override DBHandleBase<T, THeader> InternalOpen(FileAccess access, FileShare share, bool ignoreCache = false)
        {
            return new RelayDBHandle<T, THeader>(this, ignoreCache);
        }
    }
}
