/*
 * Provides the shared logic of an open handle on one typed record file. The public read, write,
 * lock and enumeration methods open the file lazily through EnsureOpenDB, then delegate to the
 * abstract Internal* methods that a derived class implements for the real storage. Record reads
 * and writes go through the owning DatenbankBase's cache unless the handle ignores it. Block reads
 * fill that cache through small callback adapter classes. The bulk ReadComplete overloads without
 * an offset start at index 1 and run up to MaxSize inclusive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace de.BrileTia.Infoman.DBA {
    public abstract class DBHandleBase<T, THeader> : IDBAccess<T, THeader>, IDatenbank, IDisposable where T : struct where THeader : struct {
        /// <summary>
        /// A database with caching disabled has no cache lock or dictionary, so the handle is
        /// forced to ignore the cache whatever the argument says.
        /// </summary>
        internal DBHandleBase(DatenbankBase<T, THeader> datenbank, bool ignoreCache) {
            this._Datenbank = datenbank;
            if (!datenbank.CacheOptions.IsEnabled) {
                this._IgnoreCache = true;
            } else {
                this._IgnoreCache = ignoreCache;
            }
        }
        /// <summary>
        /// The finalizer goes through Dispose, so Close still runs when a handle is never disposed
        /// explicitly.
        /// </summary>
        ~DBHandleBase() {
            Dispose();
        }

        #region Variables
        /// <summary>
        /// Upper bound in bytes for one block in ReadComplete; the number of records per block is
        /// this value divided by StructSize.
        /// </summary>
        public const int MaxReadCompleteBufferSize = 1048576; // 1 MB

        protected DatenbankBase<T, THeader> _Datenbank;
        private bool disposedValue;

        #endregion

        #region Properties
        public DatenbankBase<T, THeader> Datenbank {
            get { return _Datenbank; }
        }
        public bool IgnoreCache { get { return _IgnoreCache; } }
        private bool _IgnoreCache;
        public bool IsOpen { get; private set; }
        public int StructSize {
            get {
                return Datenbank.StructSize;
            }
        }
        public int MaxSize {
            get {
                EnsureOpenDB();
                return InternalGetMaxSize();
            }
        }
        #endregion

        #region Abstract
        protected abstract int InternalGetMaxSize();
        protected abstract void InternalMitAllen(MitAllenMethode<T> mitAllen);
        protected abstract bool InternalReadHeader(out THeader header);
        protected abstract T InternalReadRecord(int index);
        protected abstract void InternalWriteHeader(ref THeader header);
        protected abstract void InternalWriteRecord(int index, T record);
        protected abstract void InternalReadBlock(int startOffset, int count, ReadBlockCallback<T> callback);
        protected abstract void InternalWriteBlock(int startOffset, IEnumerable<T> block);
        protected abstract void InternalOpen();

        #endregion

        #region Methods
        /// <summary>
        /// The disposedValue flag makes Close run only once. SuppressFinalize keeps the finalizer
        /// from running again after an explicit dispose.
        /// </summary>
        public virtual void Dispose() {
            if (!disposedValue) {
                Close();
                GC.SuppressFinalize(this);
                disposedValue = true;
            }
        }
        public virtual void Close() { }
        #region IDBaccess

        #region MitAllen

        public void MitAllen(MitAllenMethode<T> mitAllen) {
            EnsureOpenDB();
            InternalMitAllen(mitAllen);
        }
        public void MitAllen(Func<int, T, bool> mitAllen) {
            // Wraps the predicate in MitAllenWrapper and sends it through the same
            // open-and-delegate path as the other overload.
            MitAllenWrapper caller = new MitAllenWrapper(mitAllen);
            MitAllen(caller.DoStuff);
        }
        #endregion MitAllen

        public virtual void ReadComplete(Func<int, T, bool> withEachElement) {
            // Starts at index 1, the same first index that DatenbankEnumerator uses.
            ReadComplete(1, withEachElement);
        }


        #region Read Methods
        /// <summary>
        /// Reads a Struct from the File
        /// </summary>
        public T ReadRecord(int index) {
            T res = default;

            // A cache hit returns without opening the file at all.
            if (!_IgnoreCache && _Datenbank.TryGetElementFromCache(index, ref res))
                return res;

            EnsureOpenDB();
            res = InternalReadRecord(index);

            // Every record read from the file is stored in the cache, which restarts its age for
            // the MaxAge checks.
            if (!_IgnoreCache)
                _Datenbank.InsertIntoCache(index, ref res);

            return res;
        }
        #endregion

        #region Read Block
        public void ReadBlock(int startOffset, int count, ReadBlockCallback<T> callback) {
            EnsureOpenDB();
            InternalReadBlock(startOffset, count, callback);
        }

        /// <summary>
        /// Reads a Block of Elements from the File
        /// </summary>
        /// <param name="startOffset">Start reading here</param>
        /// <param name="count">Number of Elements read</param>
        /// <returns>Returns a Dictionary with the elements (they may be less as count, ie at the endof a file)</returns>
        public virtual Dictionary<int, T> ReadBlock(int startOffset, int count) {
            // The dictionary is pre-sized to count and every delivered record is also cached; a
            // repeated index would make Dictionary.Add throw.
            ReadBlockCallbackToDictionary caller = new ReadBlockCallbackToDictionary(count, this);
            ReadBlock(startOffset, count, caller.DoStuff);
            return caller.Dictionary;
        }
        public void ReadBlock(int startOffset, int count, Func<int, T, bool> function) {
            ReadBlockCallbackToFunction caller = new ReadBlockCallbackToFunction(function, this);
            ReadBlock(startOffset, count, caller.DoStuff);
        }

        #endregion Read Block

        #region Read Header

        public bool ReadHeader(out THeader header) {
            EnsureOpenDB();
            return InternalReadHeader(out header);
        }
        #endregion

        public virtual Dictionary<int, T> ReadComplete() {
            Dictionary<int, T> ret = new Dictionary<int, T>();
            // Collects records from index 1 to MaxSize; the lambda always returns true, so the
            // caller never stops the read early.
            ReadComplete((i, s) => { ret.Add(i, s); return true; });
            return ret;
        }

        public virtual void ReadComplete(int startOffset, Func<int, T, bool> withEachElement) {
            // keepLoading holds the return value of the most recent callback and is checked after
            // each block.
            bool keepLoading = false;
            Func<int, T, bool> NewWithEachElement = (i, s) => keepLoading = withEachElement(i, s);

            // Example: with a StructSize of 512, ReadSize is 1048576 / 512 = 2048 records per
            // block.
            int ReadSize = MaxReadCompleteBufferSize / _Datenbank.StructSize;
            // Counts the indices from startOffset through MaxSize inclusive. For example, MaxSize
            // 5000 with startOffset 1 gives 5000 records, read as blocks of 2048, 2048 and 904.
            int maxSize = MaxSize - startOffset + 1;
            keepLoading = false;
            var caller = new ReadBlockCallbackToFunction(NewWithEachElement, this);
            EnsureOpenDB();
            while (maxSize > 0) {
                var blockSize = maxSize;
                if (blockSize > ReadSize)
                    blockSize = ReadSize;
                InternalReadBlock(startOffset, blockSize, caller.DoStuff);
                // Reading ends after a block whose last callback returned false. It also ends when
                // the first block delivers no record at all, because keepLoading starts out false.
                if (!keepLoading)
                    return;

                maxSize -= blockSize;
                startOffset += blockSize;
            }
        }
        public void ReadCompleteG(int startOffset, Func<int, object, bool> withEachElement) {
            // Boxes each record to object, so callers that do not know T can read the file.
            this.ReadComplete(startOffset, (i, o) => withEachElement(i, o));
        }
        #endregion IDBAccess

        #region Write
        #region Write Block

        public void WriteBlock(int startOffset, IEnumerable<T> block) {
            EnsureOpenDB();
            InternalWriteBlock(startOffset, block);
        }

        #endregion Write Block
        #region Write Header

        public void WriteHeader(ref THeader header) {
            EnsureOpenDB();
            InternalWriteHeader(ref header);
        }

        #endregion Write Header
        #region Write Record

        public void WriteRecord(int index, T record) {
            EnsureOpenDB();
            InternalWriteRecord(index, record);
            // The cache is updated after the write, so later cached reads see the new value.
            if (!_IgnoreCache)
                _Datenbank.InsertIntoCache(index, ref record);
        }
        public void WriteRecordG(int index, object item) {
            // Unboxing a value of another type, or null, throws here before anything is written.
            WriteRecord(index, (T)item);
        }
        #endregion Write Record
        #endregion

        #region Lock/Unlock entry
        public void LockEntry(int entry) {
            EnsureOpenDB();
            InternalLockEntry(entry);
        }
        protected abstract void InternalLockEntry(int entry);

        public void UnlockEntry(int entry) {
            EnsureOpenDB();
            InternalUnlockEntry(entry);
        }
        protected abstract void InternalUnlockEntry(int entry);
        #endregion Lock/Unlock entry
        #region Internal Methods
        /// <summary>
        /// Opens lazily on first use. IsOpen is set only after InternalOpen returns, so if the open
        /// fails, the next call tries again.
        /// </summary>
        void EnsureOpenDB() {
            if (!IsOpen) {
                InternalOpen();
                IsOpen = true;
            }
        }
        #endregion Internal Methods

        #region MitAllen Call Methods

        /// <summary>
        /// Adapter for MitAllen with a Func; writeChanges is always false, so records are never
        /// modified along this route.
        /// </summary>
        internal class MitAllenWrapper {
            readonly Func<int, T, bool> func;
            public MitAllenWrapper(Func<int, T, bool> mitAllen) { func = mitAllen; }
            public void DoStuff(int index, ref T struc, out bool writeChanges, out bool continueLoop) {
                writeChanges = false;
                continueLoop = func(index, struc);
            }
        }
        #endregion MitAllen Call Methods

        #region Read Block Call Methods

        internal class ReadBlockCallbackToDictionary {
            DBHandleBase<T, THeader> handle;
            public ReadBlockCallbackToDictionary(int capacity, DBHandleBase<T, THeader> handle) {
                Dictionary = new Dictionary<int, T>(capacity);
                this.handle = handle;
            }
            public Dictionary<int, T> Dictionary { get; }
            /// <summary>
            /// Always returns true, so this adapter itself never asks the block read to stop.
            /// </summary>
            internal bool DoStuff(int index, ref T item) {
                if (!handle._IgnoreCache)
                    handle._Datenbank.InsertIntoCache(index, ref item);
                Dictionary.Add(index, item);
                return true;
            }
        }
        internal class ReadBlockCallbackToFunction {
            private readonly Func<int, T, bool> func;
            DBHandleBase<T, THeader> handle;
            public ReadBlockCallbackToFunction(Func<int, T, bool> func, DBHandleBase<T, THeader> handle) {
                this.func = func;
                this.handle = handle;
            }

            /// <summary>
            /// Caches the record before the caller's function sees it, then returns that function's
            /// result.
            /// </summary>
            internal bool DoStuff(int index, ref T item) {
                if (!handle._IgnoreCache)
                    handle._Datenbank.InsertIntoCache(index, ref item);
                return func(index, item);
            }
        }

        #endregion Read Block Call Methods

        #region IEnumerable stuff

        /// <summary>
        /// The parameterless overload leaves the handle open after the enumerator is disposed.
        /// </summary>
        public IEnumerator<KeyValuePair<int, T>> GetEnumerator() { return GetEnumerator(false); }
        /// <summary>
        /// The file is opened before the enumerator is built. When disposeHandleAfterUse is true,
        /// disposing the enumerator also disposes this handle.
        /// </summary>
        public virtual IDBEnumerator<T, THeader> GetEnumerator(bool disposeHandleAfterUse) {
            EnsureOpenDB();
            return new DatenbankEnumerator<T, THeader>(this, disposeHandleAfterUse);
        }

        #endregion IEnumerable stuff

        #region Interface
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        #endregion Interface

        #region IDatenbank

        object IDatenbank.ReadRecordG(int index) => this.ReadRecord(index);
        #endregion IDatenbank

        #endregion
    }
}
