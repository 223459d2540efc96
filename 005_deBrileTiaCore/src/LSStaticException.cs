/*
 * Exception base that keeps a fixed message given at construction and returns it from GetMessage.
 */
using System;

namespace de.BrileTia.Core
{
    public abstract class LSStaticException : LSException
    {
        private readonly string message;


        /// <summary>
        /// Leaves message null, so Message returns null.
        /// </summary>
        public LSStaticException() { }

        public LSStaticException(string message) : this(message, null) { }

        public LSStaticException(string message, Exception innerException) : base(innerException)
        {
            this.message = message;
        }

        public override string ToString() => DetailedExceptionWriter.ToString(this);

        protected override string GetMessage()
        {
            return message;
        }
    }

}
