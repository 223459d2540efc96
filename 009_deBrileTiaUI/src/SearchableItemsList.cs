/*
 * Fills an ObservableCollection in the background the first time Items is read while it is null.
 * The getter hands out an empty placeholder at once, cancels any earlier load and starts
 * InternalLoad on the thread pool. When LoadItems finishes and the load was not cancelled
 * meanwhile, the setter replaces the placeholder and raises PropertyChanged. Setting Items to
 * null, as the base does when SearchText changes, makes the next read start a fresh load.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace de.BrileTia.UI
{
    public abstract class SearchableItemsList<TItem, TValue> : SearchableItemsListBase<TItem, TValue, ObservableCollection<TItem>> where TItem : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields

        private ObservableCollection<TItem> _Items;
        private CancellationTokenSource loadTaskCancellationTokenSource;

        #endregion Fields

        #region Properties

        public override ObservableCollection<TItem> Items
        {
            get
            {
                // A false CanLoad leaves Items null and starts nothing.
                if (_Items == null && CanLoad())
                {
                    _Items = new ObservableCollection<TItem>();

                    if (loadTaskCancellationTokenSource != null && !loadTaskCancellationTokenSource.IsCancellationRequested)
                        loadTaskCancellationTokenSource.Cancel();

                    loadTaskCancellationTokenSource = new CancellationTokenSource();
                    Task.Run(() => InternalLoad(loadTaskCancellationTokenSource.Token), loadTaskCancellationTokenSource.Token);
                }
                return _Items;
            }
            set
            {
                _Items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        #endregion Properties

        #region Overridden Methods

        protected abstract ObservableCollection<TItem> LoadItems(CancellationToken token, out long totalItemsCount);

        protected abstract void OnLoadError(System.Exception ex);

        #endregion Overridden Methods

        #region Methods

        protected virtual bool CanLoad() { return true; }

        protected virtual void OnLoaded(ObservableCollection<TItem> items) { }

        /// <summary>
        /// Runs on a thread-pool thread, so LoadItems, OnLoaded, OnLoadError and the
        /// property-change notifications all happen off the UI thread.
        /// </summary>
        void InternalLoad(CancellationToken token)
        {
            IsLoading = true;
            try
            {
                long totalItemCount;
                var items = LoadItems(token, out totalItemCount);
                // A null result counts as an empty list with a total of zero.
                if (items == null)
                {
                    items = new ObservableCollection<TItem>();
                    totalItemCount = 0;
                }
                // A superseded load drops its result so that an older search cannot overwrite a
                // newer one.
                if (token.IsCancellationRequested)
                    return;
                Items = items;
                TotalItemCount = totalItemCount;
                OnLoaded(items);
            }
            catch (System.Exception ex)
            {
                OnLoadError(ex);
            }
            //If the loading operation was cancled this method has already been called again
            //and we don't want to update the Loading state then
            if (token.IsCancellationRequested == false)
            {
                IsLoading = false;
            }
        }
        #endregion Methods
    }
}
