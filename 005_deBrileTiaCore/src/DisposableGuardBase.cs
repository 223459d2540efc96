using System;
using System.Diagnostics;
using System.Threading;

namespace de.BrileTia.Core
{
    /// <summary>
    /// Base of guards that end a phase (initialization, a lent pool item) when disposed. Dispose runs only once.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public abstract class DisposableGuard : IDisposable
    {
        private int isDisposed;

        /// <summary>
        /// Gets whether <see cref="Dispose()"/> has been called.
        /// </summary>
        public bool IsDisposed => isDisposed != 0;

        /// <summary>
        /// Ends the guarded phase; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (Interlocked.Exchange(ref isDisposed, 1) != 0)
                return;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Ends the guarded phase.
        /// </summary>
        protected abstract void Dispose(bool disposing);
    }
}
