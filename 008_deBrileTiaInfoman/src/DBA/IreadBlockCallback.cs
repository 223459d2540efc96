/*
 * Per-record callback for block reads; the record comes by ref and the callback returns a bool.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    public delegate bool ReadBlockCallback<T>(Int32 index, ref T item);
}
