/*
 * Lazily produces a value by running the supplied delegate, which AsyncLazyBase invokes on a
 * thread-pool task the first time Item is read.
 */
using System;
using System.Windows;

namespace de.BrileTia.UI
{
    public class AsyncLazy<T> : AsyncLazyBase<T>
    {
        public AsyncLazy(Func<T> load)
        {
            if (load is null)
            {
                throw new ArgumentException(nameof(load));
            }

            loadCallback = load;
        }

        private readonly Func<T> loadCallback;

        protected override T Load()
        {
            return loadCallback.Invoke();
        }
    }
}
