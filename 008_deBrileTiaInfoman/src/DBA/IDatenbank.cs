/*
 * Untyped view of a record table, giving sizes plus object-based record read, write and iteration
 * for callers that do not know T.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace de.BrileTia.Infoman.DBA
{
    public interface IDatenbank : IEnumerable
    {
        Int32 StructSize { get; }

        Int32 MaxSize { get; }

        Object ReadRecordG(Int32 index);

        void WriteRecordG(Int32 index, Object item);

        void ReadCompleteG(Int32 startOffset, Func<Int32, Object, bool> withEachElement);
    }
}
