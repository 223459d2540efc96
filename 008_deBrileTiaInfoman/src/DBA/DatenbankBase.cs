/*
 * Base class for one typed record file, with an optional in-memory cache shared by every handle it
 * opens. Most convenience methods open a short-lived handle through InternalOpen, call the handle
 * method of the same name and dispose the handle again, so each call opens and closes the file.
 * Derived classes supply InternalOpen and Clone. The cache maps each record index to a timestamped
 * CachedElement, is guarded by _CacheLock, and exists only when the locked CacheOptions enable it.
 */
using System.Runtime.InteropServices;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;

namespace de.BrileTia.Infoman.DBA {
    public abstract class DatenbankBase<T, THeader> : IDBAccess<T, THeader>, IDatenbank, IEnumerable<KeyValuePair<int, T>>, ICloneable where T : struct where THeader : struct {
        #region Variables
        /// <summary>
        /// Null when caching is disabled. The cache methods below either check for null or are
        /// reached only through handles, which ignore the cache in that case.
        /// </summary>
        readonly object _CacheLock;
        internal class CachedElement {
            public T Element;
            public DateTime LastWriteTime;
            /// <summary>
            /// Uses local time; an entry exactly maxAge old already counts as invalid.
            /// </summary>
            public bool CheckIsStillValid(TimeSpan maxAge) {
                return DateTime.Now - LastWriteTime < maxAge;
            }
        }
        #endregion

        public CacheOptions CacheOptions { get; }

        #region Constructor
        public DatenbankBase(CacheOptions cacheOptions) {
            if (cacheOptions != null) {
                // Stores a locked copy, so later edits to the caller's options object cannot
                // change how this database caches.
                CacheOptions = cacheOptions.Lock();
            } else {
                CacheOptions = CacheOptions.GetEmptyLocked();
            }
            //wenn cache überhaupt aktiv ist die cache variablen setzen
            if (CacheOptions.IsEnabled) {
                _CacheLock = new object();
                _Cache = new Dictionary<int, CachedElement>();

                if (CacheOptions.MemoryLimitByte != null) {
                    // The capacity is the byte limit divided by the record size, for example 65536
                    // / 128 = 512 entries. A limit smaller than one record, such as 100 bytes for
                    // a 128-byte record, still allows one entry.
                    CacheElementCapacity = CacheOptions.MemoryLimitByte / _StructSize; ;
                    if (CacheElementCapacity <= 0)
                        CacheElementCapacity = 1;

                    //wenn die Kapazität bereits am Anfang festgelegt werden soll, diese im Dictionary setzen
                    if (CacheOptions.SetCacheCapacityAtInit)
                        _Cache = new Dictionary<int, CachedElement>(CacheElementCapacity.Value);
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Marshal.SizeOf gives the unmanaged size of T. Field initializers run before the
        /// constructor body, so the capacity calculation already sees this value.
        /// </summary>
        protected readonly int _StructSize = Marshal.SizeOf(typeof(T));
        #endregion
        #region Cache
        Dictionary<int, CachedElement> _Cache;
        public int? CacheElementCapacity { get; }
        /// <summary>
        /// Without a memory limit the cache never counts as full.
        /// </summary>
        public bool CacheIsFull { get { return CacheElementCapacity != null && _Cache.Count >= CacheElementCapacity; } }
        internal bool TryGetElementFromCache(int ident, ref T item) {
            lock (_CacheLock) {
                if (_Cache.ContainsKey(ident)) {
                    var cacheItem = _Cache[ident];
                    // Expired entries count as misses but stay in the dictionary until
                    // RemoveInvalidItemsFromCache removes them or an insert overwrites them.
                    if (CacheOptions.MaxAge == null || cacheItem.CheckIsStillValid(CacheOptions.MaxAge.Value)) {
                        item = cacheItem.Element;
                        return true;
                    }
                }
            }
            return false;
        }
        internal void InsertIntoCache(int ident, ref T item) {
            lock (_CacheLock) {
                CachedElement res;
                // Capacity limits only new keys; an index already in the cache is always
                // overwritten, even when the cache is full.
                if (!_Cache.ContainsKey(ident)) {
                    if (CacheIsFull) {
                        // When the cache is full, a new entry is dropped unless purging expired
                        // entries frees room. Without MaxAge the purge removes nothing, so the
                        // entry is still dropped.
                        if (CacheOptions.RemoveInvalidItemsIfFull) {
                            RemoveInvalidItemsFromCache();
                            if (CacheIsFull)
                                return;
                        } else {
                            return;
                        }
                    }
                    res = new CachedElement();
                    _Cache.Add(ident, res);
                } else {
                    res = _Cache[ident];
                }

                res.Element = item;
                // Each insert restarts the entry's age.
                res.LastWriteTime = DateTime.Now;
            }

        }
        public void RemoveInvalidItemsFromCache() {
            // Without MaxAge no entry can expire, and without a lock there is no cache to purge.
            if (CacheOptions.MaxAge == null || _CacheLock == null)
                return;

            lock (_CacheLock) {
                // Keys are collected first because removing from a Dictionary while enumerating it
                // throws.
                List<int> removeIds = new List<int>();
                foreach (var item in _Cache) {
                    if (!item.Value.CheckIsStillValid(CacheOptions.MaxAge.Value))
                        removeIds.Add(item.Key);
                }
                foreach (var item in removeIds) {
                    _Cache.Remove(item);
                }
            }
        }
        public void ClearCache() {
            if (_CacheLock == null)
                return;
            lock (_CacheLock) {
                _Cache.Clear();
            }
        }
        #endregion
        #region General Properties
        public virtual int StructSize {
            get {
                return _StructSize;
            }
        }

        public virtual int MaxSize {
            // Each read of this property opens and closes a read-only handle.
            get {
                using (var handle = InternalOpenReadOnly())
                    return handle.MaxSize;
            }
        }
        #endregion General Properties

        #region IEnumerable stuff
        public IEnumerator<KeyValuePair<int, T>> GetEnumerator() {
            // The handle is opened sharing only reads; passing true makes the enumerator dispose
            // the handle when the enumerator itself is disposed.
            return InternalOpen(FileAccess.Read, FileShare.Read).GetEnumerator(true);
        }
        #endregion

        #region Methods

        #region MitAllen (iterates trough the db, more convenient than open-read-close)
        public virtual void MitAllen(MitAllenMethode<T> mitAllen) {
            // Opens read-write because MitAllenMethode callbacks can report changes to write back.
            using (var handle = InternalOpenReadWrite()) { handle.MitAllen(mitAllen); }
        }
        public virtual void MitAllen(Func<int, T, bool> mitAllen) {
            using (var handle = InternalOpenReadWrite()) { handle.MitAllen(mitAllen); }
        }

        public virtual void ReadComplete(Func<int, T, bool> withEachElement) {
            using (var handle = InternalOpenReadOnly()) { handle.ReadComplete(withEachElement); }
        }
        public void ReadComplete(int startOffset, Func<int, T, bool> withEachElement) {
            using (var handle = InternalOpenReadOnly()) { handle.ReadComplete(startOffset, withEachElement); }
        }
        #endregion MitAllen
        #region generic stuff
        public DatenbankBase<T, THeader> Clone() {
            return Clone(CacheOptions);
        }
        public DatenbankBase<T, THeader> GetCloneOrOriginal(bool createClone, bool useSourceCacheoptions, CacheOptions cloneCacheOptions = null) {
            // Without a clone, the same instance is returned, and with it the same cache.
            if (!createClone)
                return this;
            // Chooses between this database's locked options and the given ones; the given ones
            // are null when that argument is left at its default.
            var options = useSourceCacheoptions ? CacheOptions : cloneCacheOptions;
            return Clone(options);
        }

        public abstract DatenbankBase<T, THeader> Clone(CacheOptions cacheOptions, bool useOriginalCacheOptions = false);
        #endregion
        #region Read/Write Block and entire methods
        public virtual Dictionary<int, T> ReadComplete() {
            using (var handle = InternalOpenReadOnly()) { return handle.ReadComplete(); }
        }
        public void ReadBlock(int startOffset, int count, ReadBlockCallback<T> callback) {
            using (var handle = InternalOpenReadOnly()) { handle.ReadBlock(startOffset, count, callback); }
        }
        public void ReadBlock(int startOffset, int count, Func<int, T, bool> function) {
            using (var handle = InternalOpenReadOnly()) { handle.ReadBlock(startOffset, count, function); }
        }
        public Dictionary<int, T> ReadBlock(int startOffset, int count) {
            using (var handle = InternalOpenReadOnly()) { return handle.ReadBlock(startOffset, count); }
        }

        #endregion
        #region ReadHeader

        public bool ReadHeader(out THeader header) {
            using (var handle = InternalOpenReadOnly()) { return handle.ReadHeader(out header); }
        }
        #endregion ReadHeader
        #region ReadRecord

        /// <summary>
        /// Goes through the handle, so the cache is checked before the file is read.
        /// </summary>
        public T ReadRecord(int index) {
            using (var handle = InternalOpenReadOnly()) { return handle.ReadRecord(index); }
        }
        #endregion ReadRecord
        #region WriteHeader
        public void WriteHeader(ref THeader header) {
            using (var handle = InternalOpenReadWrite()) { handle.WriteHeader(ref header); }
        }
        #endregion WriteHeader
        #region WriteRecord
        public void WriteRecord(int index, T record) {
            using (var handle = InternalOpenReadWrite()) { handle.WriteRecord(index, record); }
        }
        public void WriteRecordG(int index, object item) {
            // Checks the type first, so a wrong type or null gives ArgumentException instead of a
            // cast failure.
            if (!(item is T))
                throw new ArgumentException("invalid Type", nameof(item));
            WriteRecord(index, (T)item);
        }
        #endregion WriteRecord
        #region open file
        public virtual DBHandleBase<T, THeader> Open() {
            return InternalOpenReadWrite();
        }
        public virtual DBHandleBase<T, THeader> Open(FileAccess access, FileShare share, bool ignoreCache = false) {
            return InternalOpen(access, share, ignoreCache);
        }
        #endregion open file
        #region Lock/Unlock Entry
        public void LockEntry(int entry) {
            using (var handle = InternalOpenReadWrite()) { handle.LockEntry(entry); }
        }
        public void UnlockEntry(int entry) {
            using (var handle = InternalOpenReadWrite()) { handle.UnlockEntry(entry); }
        }
        #endregion Lock/Unlock Entry
        /// <summary>
        /// Returns the first record for which Suche is true, as an index and value pair, and stops
        /// iterating there; returns null when nothing matches. It runs over a read-write handle
        /// because it goes through MitAllen.
        /// </summary>
        public virtual Tuple<int, T> SucheEintrag(Func<int, T, bool> Suche) {
            Tuple<int, T> ret = null;
            MitAllen(delegate (int i, T t) {
                if (Suche.Invoke(i, t)) {
                    ret = new Tuple<int, T>(i, t);
                    return false;
                }
                return true;
            });
            return ret;
        }

        public virtual void ReadCompleteG(int startOffset, Func<int, object, bool> withEachElement) {
            // Boxes each record for callers that do not know T.
            using (var handle = InternalOpenReadOnly()) { handle.ReadComplete(startOffset, (i, item) => withEachElement.Invoke(i, item)); }
        }
        #region Write Block

        public void WriteBlock(int startOffset, IEnumerable<T> block) {
            using (var handle = InternalOpenReadWrite()) { handle.WriteBlock(startOffset, block); }
        }
        #endregion Write Block

        #region Interface
        object ICloneable.Clone() => Clone();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        #endregion Interface
        #region IDatenbank
        object IDatenbank.ReadRecordG(int index) => ReadRecord(index);
        #endregion IDatenbank
        #region Internal Open
        protected DBHandleBase<T, THeader> InternalOpenReadOnly(bool ignoreCache = false) {
            // Read-only access that still lets other handles read and write the same file.
            return InternalOpen(FileAccess.Read, FileShare.ReadWrite, ignoreCache);
        }
        protected DBHandleBase<T, THeader> InternalOpenReadWrite(bool ignoreCache = false) {
            return InternalOpen(FileAccess.ReadWrite, FileShare.ReadWrite, ignoreCache);
        }
        protected abstract DBHandleBase<T, THeader> InternalOpen(FileAccess access, FileShare share, bool ignoreCache = false);
        #endregion Internal Open
        #endregion Methods
    }
}
