/*
 * Base exception whose Message comes from the subclass's GetMessage on every read instead of a
 * stored text.
 */
using System;

namespace de.BrileTia.Core
{
    public abstract class LSException : Exception
    {
        protected abstract string GetMessage();

        public LSException()
        { }

        public LSException(Exception innerException)
            : base(null, innerException)
        { }

        public override string Message => GetMessage();
    }
}
