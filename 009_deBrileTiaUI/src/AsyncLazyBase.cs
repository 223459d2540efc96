/*
 * Loads a value once in the background on first access and reports progress through property
 * change notifications and the ItemChanged event. Reading Item starts Load on a thread-pool task
 * unless a load is running, one has already succeeded, or CanLoad is false. The read then returns
 * the current, possibly default, value immediately. Clear resets the state so the next read loads
 * again, and WaitForValueTask turns the event stream into a Task.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace de.BrileTia.UI
{
    public abstract class AsyncLazyBase<T> : de.BrileTia.Core.UI.NotifyBase, de.BrileTia.Core.UI.IAsyncLazy<T>, de.BrileTia.Core.UI.IIsLoading, de.BrileTia.Core.UI.IAsyncLazy
    {

        public event LSValueEventHandler<IIsLoading, bool> IsLoadingChanged;
        public event ItemChangedEventHandler ItemChanged;

        public virtual bool CanLoad => true;

        public bool IsLoading
        {
            get => _IsLoading;

            protected set
            {
                _IsLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
                RaisePropertyChanged(nameof(ItemIsLoaded));
                RaiseItemChanged();
                IsLoadingChanged?.Invoke(this, value);
            }
        }

        public T Item
        {
            get
            {
                TryExecuteLoad();
                return _Item;
            }
        }

        public bool? ItemIsLoaded
        {
            get
            {
                // Null while a load runs; otherwise whether the last load succeeded. It is false
                // before any load, after Clear and after a failed load.
                return IsLoading ? default(bool?) : _ItemIsLoaded;
            }
        }

        object IAsyncLazy.Item => this.Item;

        protected abstract T Load();


        public static implicit operator T(AsyncLazyBase<T> lb)
        {
            return lb.Item;
        }

        public void Clear()
        {
            if (!AllowClear)
            {
                throw new InvalidOperationException();
            }
            _Item = default(T);
            _ItemIsLoaded = false;
            RaisePropertyChanged(nameof(Item));
            RaisePropertyChanged(nameof(ItemIsLoaded));
            RaiseItemChanged();
        }

        public T WaitForValue()
        {
            return WaitForValueTask().Result;
        }

        public Task<T> WaitForValueTask()
        {
            TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
            ItemChangedEventHandler handler = null;
            // ItemChanged fires twice per successful load. The first time is inside the task while
            // IsLoading is still true, so itemIsLoaded is null and this handler keeps waiting. The
            // second comes from the IsLoading setter in finally with itemIsLoaded true, which
            // completes the task. A failure arrives with its exception and completes the task as
            // faulted.
            handler = delegate (AsyncLazyBase<T> sender, T item, bool? itemIsLoaded, bool isLoading, Exception exception)
            {
                if (itemIsLoaded != true && exception == null)
                {
                    return;
                }
                if (exception == null)
                {
                    tcs.TrySetResult(item);
                }
                else
                {
                    tcs.TrySetException(exception);
                }
                ItemChanged -= handler;
            };
            this.ItemChanged += handler;
            // Subscribing before this check means a load that finishes in between is still
            // observed. If the value is already present, the task completes at once.
            if (ItemIsLoaded == true)
            {
                tcs.TrySetResult(Item);
                ItemChanged -= handler;
            }
            else
            {
                TryExecuteLoad();
            }
            return tcs.Task;
        }

        Object IAsyncLazy.WaitForValue()
        {
            return WaitForValue();
        }

        protected virtual bool AllowClear => true;

        protected virtual void OnError(Exception ex)
        {

        }

        private void RaiseItemChanged()
        {
            RaiseItemChanged(null);
        }

        private void RaiseItemChanged(Exception ex)
        {
            var loaded = this.ItemIsLoaded;
            if (ex != null)
            {
                // An exception always reports itemIsLoaded as false, overriding the null that
                // ItemIsLoaded gives while IsLoading is still true.
                loaded = false;
            }
            this.ItemChanged?.Invoke(this, _Item, loaded, this.IsLoading, ex);
        }

        private void TryExecuteLoad()
        {
            // Prevents a second load while one runs or after one has succeeded. A failed load
            // leaves ItemIsLoaded false, so the next Item read retries.
            if (IsLoading || ItemIsLoaded == true || !CanLoad)
            {
                return;
            }

            IsLoading = true;
            Task.Run(() =>
            {
                try
                {
                    _Item = Load();
                    this._ItemIsLoaded = true;
                    this.RaiseItemChanged();
                }
                catch (Exception ex)
                {
                    OnError(ex);
                    _Item = default(T);
                    this._ItemIsLoaded = false;
                    this.RaiseItemChanged(ex);
                }
                finally
                {
                    IsLoading = false;
                    RaisePropertyChanged(nameof(Item));
                    RaisePropertyChanged(nameof(ItemIsLoaded));
                }
            });
        }


        public delegate void ItemChangedEventHandler(AsyncLazyBase<T> sender, T item, bool? itemIsLoaded, bool isLoading, Exception exception);

        bool _IsLoading;
        T _Item;
        bool _ItemIsLoaded;

    }
}
