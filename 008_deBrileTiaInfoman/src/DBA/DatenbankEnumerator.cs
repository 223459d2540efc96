/*
 * Walks a database record by record through an already open handle. It yields index and record
 * pairs from index 1 up to a MaxSize captured when the enumerator is created.
 */
using System.Collections;
using System.Collections.Generic;

namespace de.BrileTia.Infoman.DBA {
    public class DatenbankEnumerator<T, THeader> : IDBEnumerator<T, THeader> where T : struct where THeader : struct {
        public DatenbankEnumerator(DBHandleBase<T, THeader> dbHandle, bool disposeHandleAfterUse) {
            Handle = dbHandle;
            DisposeHandleAfterUse = disposeHandleAfterUse;
            // Taken from the database, which opens its own short-lived handle for it; records
            // added later are not visited.
            MaxSize = dbHandle.Datenbank.MaxSize;
        }

        public bool DisposeHandleAfterUse { get; }
        public DBHandleBase<T, THeader> Handle { get; }
        public int MaxSize { get; private set; }
        public void Dispose() { if (DisposeHandleAfterUse) Handle.Dispose(); }
        public KeyValuePair<int, T> Current { get; private set; }
        object IEnumerator.Current { get => Current; }
        public int CurrentIndex { get; private set; }
        public bool MoveNext() {
            int newIndex = CurrentIndex + 1;
            if (newIndex > MaxSize)
                return false;

            CurrentIndex = newIndex;
            // Goes through ReadRecord, so cached records are reused and records freshly read from
            // the file are cached.
            T item = Handle.ReadRecord(newIndex);
            Current = new KeyValuePair<int, T>(CurrentIndex, item);
            return true;
        }

        public void Reset() {
            Current = default;
            CurrentIndex = 0;
        }
    }
}
