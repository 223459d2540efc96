/*
 * Typed access to one DBA table of struct records T with a header struct THeader. It covers
 * whole-table, block and single-record reads and writes, per-record locks, and enumeration as
 * index/record pairs. Iteration comes in callback forms, whose bool result or out flags steer the
 * loop, and in dictionary forms keyed by record index.
 */
using System;
using System.Collections.Generic;

namespace de.BrileTia.Infoman.DBA
{
    public interface IDBAccess<T, THeader> : IDatenbank, IEnumerable<KeyValuePair<Int32, T>> where T : struct where THeader : struct
    {
        void MitAllen(MitAllenMethode<T> mitAllen);

        void MitAllen(Func<Int32, T, bool> mitAllen);

        void ReadBlock(Int32 startOffset, Int32 count, ReadBlockCallback<T> callback);

        Dictionary<Int32, T> ReadBlock(Int32 startOffset, Int32 count);

        void ReadBlock(Int32 startOffset, Int32 count, Func<Int32, T, bool> function);

        Dictionary<Int32, T> ReadComplete();

        void ReadComplete(Func<Int32, T, bool> withEachElement);

        bool ReadHeader(out THeader header);

        void WriteBlock(Int32 startOffset, IEnumerable<T> block);

        void WriteHeader(ref THeader header);

        T ReadRecord(Int32 index);

        void WriteRecord(Int32 index, T record);

        void ReadComplete(Int32 startOffset, Func<Int32, T, bool> withEachElement);

        void LockEntry(Int32 entry);
        void UnlockEntry(Int32 entry);
    }

    /// <summary>
    /// Every callback must assign both out flags before returning. The record arrives by ref, so
    /// changes made to it are visible to the caller after the call.
    /// </summary>
    public delegate void MitAllenMethode<T>(Int32 index, ref T struc, out bool writeChanges, out bool continueLoop);
}
