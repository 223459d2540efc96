/*
 * Wraps one lent pool item and returns it through a callback exactly once; Release and Dispose
 * both lead there, and Initialize binds the item and the callback before use.
 */
using System;
using System.Threading;

namespace de.BrileTia.Core.Collection {
    public class PoolItemHandle<TPoolItem>: DisposableGuard {
        #region Internal Definitions
        internal delegate void ReleaseItemCallback(TPoolItem item);
        #endregion
        #region Private Fields
        private Int32 isReleased;
        private ReleaseItemCallback releaseItemCallback;
        #endregion
        #region Public Properties
        public bool IsReleased => isReleased != 0;
        #endregion
        #region Protected Properties
        protected TPoolItem Item { get; private set; }
        #endregion
        #region Public Methods
        public void Release() {
            // CompareExchange lets only the first of repeated or concurrent Release or Dispose
            // calls run OnRelease and the callback; later calls return at once.
            if (Interlocked.CompareExchange(ref isReleased, 1, 0) != 0) {
                return;
            }

            OnRelease();
            releaseItemCallback(Item);
            // Item is cleared so the handle no longer exposes the item it returned.
            Item = default(TPoolItem);
        }
        #endregion
        #region Internal Methods
        internal void Initialize(TPoolItem item, ReleaseItemCallback releaseItemCallback) {
            // Throws once an item and callback are bound or after release, so a handle serves only
            // one lending.
            if (Item != null && this.releaseItemCallback != null) {
                throw new InvalidOperationException("Already Initialized!");
            }

            if (IsReleased) {
                throw new InvalidOperationException("Already Released!");
            }

            Item = item;
            this.releaseItemCallback = releaseItemCallback;
            OnInitialize(item);
        }
        #endregion
        #region Protected Methods
        protected sealed override void Dispose(bool disposing) {
            OnDispose(disposing);
            Release();
        }
        protected virtual void OnDispose(bool disposing) { }
        protected virtual void OnInitialize(TPoolItem item) { }
        protected virtual void OnRelease() { }
        #endregion
    }
}
