/*
 * Enumerator over index/record pairs that exposes its table handle and whether disposing the
 * enumerator also disposes that handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace de.BrileTia.Infoman.DBA
{
    public interface IDBEnumerator<T, THeader> : IEnumerator<KeyValuePair<Int32, T>> where T : struct where THeader : struct
    {
        DBHandleBase<T, THeader> Handle { get; }

        bool DisposeHandleAfterUse { get; }
    }
}
