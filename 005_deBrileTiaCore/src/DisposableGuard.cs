using System.Diagnostics;
namespace de.BrileTia.Core
{
    /// <summary>
    /// Typed version of <see cref="DisposableGuard"/>. Provides implicit cast operators
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}: {Object}")]
    public abstract class DisposableGuard<T> : DisposableGuard, IValueReadOnly<T>
    {
        /// <inheritdoc cref="DisposableGuard"/>
        public DisposableGuard(T val)
        {
            this.Object = val;
        }

        /// <summary>
        /// Gets the object this guard belongs to
        /// </summary>
        public T Object { get; }

        /// <summary>
        /// Both Value views return Object, so the guard can be read through the non-generic and
        /// generic interfaces.
        /// </summary>
        T IValueReadOnly<T>.Value
        {
            get
            {
                return this.Object;
            }
        }

        object IValueReadOnly.Value
        {
            get
            {
                return this.Object;
            }
        }

        /// <inheritdoc cref="DisposableGuard.Dispose(bool)"/>
        abstract protected void Dispose(bool disposing, T obj);
        /// <summary>
        /// Returns <see cref="Object"/>
        /// </summary>
        public static implicit operator T(DisposableGuard<T> guard)
        {
            // A null guard throws here rather than yielding a default T.
            return guard.Object;
        }
        /// <summary>
        /// Forwards to the <c>Dispose(bool, T)</c> method
        /// </summary>
        protected sealed override void Dispose(bool disposing)
        {
            // Sealed so subclasses implement only the typed overload and always receive the
            // guarded object.
            this.Dispose(disposing, this.Object);
        }
    }
}
