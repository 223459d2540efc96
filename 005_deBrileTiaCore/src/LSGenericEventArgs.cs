/*
 * Wraps a single value as event arguments, with implicit conversions both ways so a T can be
 * raised directly and read back without touching Value.
 */
using System;

namespace de.BrileTia.Core
{
    public sealed class LSGenericEventArgs<T> : EventArgs
    {
        public LSGenericEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public static implicit operator LSGenericEventArgs<T>(T value)
        {
            return new LSGenericEventArgs<T>(value);
        }

        public static implicit operator T(LSGenericEventArgs<T> e)
        {
            return e.Value;
        }
    }
}
