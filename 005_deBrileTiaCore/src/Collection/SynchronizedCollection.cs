/*
 * Keeps a read-only list mirrored from an observable source collection, converting each source
 * item with CreateItem and replaying each source change on the list at the same indexes. The
 * constructor subscribes to the source's CollectionChanged and copies the current items. After
 * that, the handler is the only writer of the list; it raises one CollectionChanged event per
 * affected item, and a Count property change when adds, removes or resets alter the size. Dispose
 * detaches the handler. No locking is done, so the handler runs on whichever thread raised the
 * source event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace de.BrileTia.Core.Collection {
    /// <summary>
    /// Identity variant: the list holds the same items as the watched collection.
    /// </summary>
    public class SynchronizedCollection<T> : SynchronizedCollection<T, T> {
        public SynchronizedCollection(ObservableCollection<T> watchedCollection)
            : base(watchedCollection) { }

        protected override T CreateItem(T item) {
            return item;
        }
    }

    /// <summary>
    /// Fixes the source type to an ObservableCollection of the watched item type.
    /// </summary>
    public abstract class SynchronizedCollection<T, TWatched> : SynchronizedCollection<T, TWatched, ObservableCollection<TWatched>> {
        public SynchronizedCollection(ObservableCollection<TWatched> watchedCollection)
            : base(watchedCollection) { }
    }

    public abstract class SynchronizedCollection<T, TWatched, TCollection> : UI.NotifyBase, IList<T>, IReadOnlyList<T>, INotifyCollectionChanged, IDisposable
        where TCollection: INotifyCollectionChanged, IReadOnlyCollection<TWatched> {
        #region Public Constructors
        /// <summary>
        /// A null source throws ArgumentNullException before anything is subscribed.
        /// </summary>
        public SynchronizedCollection(TCollection watchedCollection) {
            if (watchedCollection is null) {
                throw new ArgumentNullException(nameof(watchedCollection));
            }

            internalCollection = new List<T>();
            WatchedCollection = watchedCollection;
            WatchedCollection.CollectionChanged += WatchedCollection_CollectionChanged;

            foreach (var watchedItem in watchedCollection) {
                T item = CreateItem(watchedItem);
                internalCollection.Add(item);
            }
        }
        #endregion
        #region Public Events
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion
        #region Private Fields
        /// <summary>
        /// On reset this list is replaced rather than cleared; the old instance is only walked for
        /// OnItemRemoved.
        /// </summary>
        private List<T> internalCollection;
        private bool isDisposed;
        #endregion
        #region Public Properties
        public int Count => internalCollection.Count;
        /// <summary>
        /// Always true: every mutating IList member below throws NotSupportedException, so only
        /// source changes alter the list.
        /// </summary>
        public bool IsReadOnly => true;
        protected TCollection WatchedCollection { get; }
        #endregion
        #region Public Indexers
        public T this[int index] => internalCollection[index];
        #endregion
        #region Protected Methods
        /// <summary>
        /// Called once per watched item, when copying at construction or after a reset and on every
        /// add, replace or move source; the result is kept until removed.
        /// </summary>
        protected abstract T CreateItem(TWatched item);
        #endregion
        #region Public Methods
        public bool Contains(T item) {
            return this.internalCollection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex) {
            this.internalCollection.CopyTo(array, arrayIndex);
        }

        public void Dispose() {
            Dispose(true);
        }

        public IEnumerator<T> GetEnumerator() {
            return this.internalCollection.GetEnumerator();
        }

        public int IndexOf(T item) {
            return internalCollection.IndexOf(item);
        }
        #endregion
        #region Private Methods
        #region Interface implementations
        T IList<T>.this[int index] { get => internalCollection[index]; set => throw new NotSupportedException(); }
        void ICollection<T>.Add(T item) {
            throw new NotSupportedException();
        }
        void ICollection<T>.Clear() {
            throw new NotSupportedException();
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.internalCollection.GetEnumerator();
        }
        void IList<T>.Insert(int index, T item) {
            throw new NotSupportedException();
        }
        bool ICollection<T>.Remove(T item) {
            throw new NotSupportedException();
        }
        void IList<T>.RemoveAt(int index) {
            throw new NotSupportedException();
        }
        #endregion Interface implementations
        /// <summary>
        /// Only the first call has any effect; the source handler is removed only when disposing is
        /// true.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (isDisposed) {
                return;
            }

            isDisposed = true;

            if (disposing) {
                this.WatchedCollection.CollectionChanged -= WatchedCollection_CollectionChanged;
            }
        }
        /// <summary>
        /// Hook for an item leaving the list, called after it is taken out; it runs for removes,
        /// for the old item of a replace and for every item on reset, but not on a move.
        /// </summary>
        protected virtual void OnItemRemoved(T item) { }
        private void RaiseCountChanged() {
            RaisePropertyChanged(nameof(Count));
        }

        /// <summary>
        /// Relies on the indexes in the event args matching this list, which holds while every
        /// source change passes through here in order.
        /// </summary>
        private void WatchedCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    // Each new item goes in at NewStartingIndex + i, so two items starting at 3
                    // land at 3 and 4; a negative starting index makes Insert throw.
                    for (int i = 0; i < e.NewItems.Count; i++) {
                        var newWatchedItem = (TWatched)e.NewItems[i];
                        var newItem = CreateItem(newWatchedItem);
                        int index = e.NewStartingIndex + i;
                        internalCollection.Insert(index, newItem);
                        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem, index));
                    }

                    RaiseCountChanged();
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Walks from the last removed index downward so earlier indexes stay valid:
                    // starting at 2 with 3 items it removes 4, 3, then 2, and each event carries
                    // that index.
                    for (int i = e.OldStartingIndex + e.OldItems.Count - 1; i >= e.OldStartingIndex; i--) {
                        var remove = internalCollection[i];
                        internalCollection.RemoveAt(i);
                        OnItemRemoved(remove);

                        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, remove, i));
                    }

                    RaiseCountChanged();
                    break;

                case NotifyCollectionChangedAction.Replace:
                    // Positions and size stay the same, so no Count change is raised; the old item
                    // gets OnItemRemoved after its slot already holds the new one.
                    for (int i = 0; i < e.OldItems.Count; i++) {
                        var oldItem = internalCollection[e.OldStartingIndex + i];
                        var newWatchedItem = (TWatched)e.NewItems[i];
                        var newItem = CreateItem(newWatchedItem);
                        int index = e.OldStartingIndex + i;
                        internalCollection[index] = newItem;
                        OnItemRemoved(oldItem);
                        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem, index));
                    }

                    break;

                case NotifyCollectionChangedAction.Move:
                    // The moved block is lifted out back to front into reorder, which keeps its
                    // order, and is then reinserted from NewStartingIndex; items are reused, not
                    // recreated. Example: moving 1 item from 0 to 2 in [a,b,c,d] gives [b,c,d],
                    // then [b,c,a,d].
                    var reorder = new T[e.OldItems.Count];

                    for (int i = e.OldItems.Count - 1; i >= 0; i--) {
                        int index = e.OldStartingIndex + i;
                        var move = internalCollection[index];
                        reorder[i] = move;
                        internalCollection.RemoveAt(index);
                    }

                    for (int i = 0; i < reorder.Length; i++) {
                        var move = reorder[i];
                        int index = e.NewStartingIndex + i;
                        internalCollection.Insert(index, move);
                        // Each Move event reports the item's new index first and its old index
                        // second.
                        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, move, index, e.OldStartingIndex + i));
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    // The new list is refilled from the watched collection because the reset carries
                    // no items; OnItemRemoved runs on the old list after it is detached.
                    var resetList = internalCollection;
                    internalCollection = new List<T>();

                    foreach (var item in resetList) {
                        OnItemRemoved(item);
                    }

                    // Reads the source as it stands after the reset.
                    foreach (var watchedItem in WatchedCollection) {
                        internalCollection.Add(CreateItem(watchedItem));
                    }

                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    RaiseCountChanged();
                    break;

                default:
                    throw new ArgumentException($"Action {e.Action} not handled or invalid!");
            }
        }
        #endregion
    }
}
