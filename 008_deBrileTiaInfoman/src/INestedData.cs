/*
 * Spans two namespaces. A type supplies a default loader for its nested data from a database
 * manager, with clone and cache options, and that loader is disposable and must be disposed after
 * use.
 */
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using System;

namespace de.BrileTia.Infoman
{
    public interface INestedData
    {
        INestedDataLoader GetDefaultNestedDataLoader(DBManagerBase manager, bool cloneDbs = false, bool useOriginalCacheOptionsForClone = true, CacheOptions options = null);
    }
}

namespace de.BrileTia.Infoman.DBA.WPF
{
    public interface INestedDataLoader : IDisposable
    {
        IInfomanStructWrapper LoadData(IInfomanStructWrapper item);
    }
}
