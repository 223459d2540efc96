/*
 * Lends a fixed set of items one at a time, each wrapped in a handle whose release sends the item
 * back. GetAsync takes an unused item if there is one. Otherwise it returns null in non-blocking
 * mode, or parks a TaskCompletionSource in a FIFO wait queue. Release hands a returned item to the
 * oldest pending waiter or, if none is pending, back to the unused queue. Both queues are shared
 * state guarded by a non-reentrant spin lock, and handles and task results are created only after
 * the lock is dropped. Disposal cancels the waiters, empties the unused queue and disposes every
 * item that implements IDisposable.
 */
using System;
using System.Linq;
using System.Threading;
using de.BrileTia.Core.Diagnostics;

namespace de.BrileTia.Core.Collection {
    /// <summary>
    /// Its internal constructor keeps derivation inside this assembly, and its static trace source
    /// is shared by all pools.
    /// </summary>
    public abstract class Pool {
        #region Public Properties
        public static System.Diagnostics.TraceSource TraceSource { get; } = new System.Diagnostics.TraceSource("Pool");
        #endregion
        #region Internal Constructors
        internal Pool() { }
        #endregion
    }
    public abstract class Pool<TPoolItem, TPoolItemHandle>: Pool, IDisposable where TPoolItemHandle: PoolItemHandle<TPoolItem> {
        #region Internal Definitions
        /// <summary>
        /// None is used only inside Release's loop, for a dequeued waiter that was already
        /// cancelled or faulted, so the loop moves on to the next one.
        /// </summary>
        protected enum ReleaseActionType {
            None,
            AddedToPool,
            ConsumedByNextTask,
        }
        #endregion
        /// <summary>
        /// Must return a new handle on each call: a null result makes MakePoolItemHandle throw, and
        /// Initialize throws on a handle that was already used.
        /// </summary>
        protected abstract TPoolItemHandle GetPoolItemHandleInstance();
        #region Public Constructors
        /// <summary>
        /// Every item starts in the unused queue; TotalItemsCount is counted once here and never
        /// changes.
        /// </summary>
        public Pool(System.Collections.Generic.IEnumerable<TPoolItem> poolItems) {
            PoolItems = poolItems.AsImmutable();
            TotalItemsCount = PoolItems.Count();
            unusedPoolItems = new FixedSizeQueue<TPoolItem>(PoolItems);
            taskWaitQueue = new System.Collections.Generic.Queue<System.Threading.Tasks.TaskCompletionSource<TPoolItemHandle>>();
        }
        #endregion
        #region Private Fields
        private readonly System.Collections.Generic.Queue<System.Threading.Tasks.TaskCompletionSource<TPoolItemHandle>> taskWaitQueue;
        private readonly FixedSizeQueue<TPoolItem> unusedPoolItems;
        private bool isDisposed;
        private Int32 isLocked;
        #endregion
        #region Public Properties
        public int TotalItemsCount { get; }
        public int UnusedItemsCount => unusedPoolItems.Count;
        #endregion
        #region Protected Properties
        protected System.Collections.Generic.IEnumerable<TPoolItem> PoolItems { get; }
        #endregion
        #region Public Methods
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Blocks the calling thread until an item is handed out; a cancelled wait surfaces here as
        /// a thrown TaskCanceledException.
        /// </summary>
        public TPoolItemHandle Get(CancellationToken? cancellationToken = null) {
            return this.GetAsync(cancellationToken: cancellationToken).GetAwaiter().GetResult();
        }

        public System.Threading.Tasks.Task<TPoolItemHandle> GetAsync(PoolGetMode mode = PoolGetMode.Blocking, CancellationToken? cancellationToken = null) {
            TraceSource.EnterArg(mode, cancellationToken);
            TPoolItem item;
            Lock();

            try {
                if (!unusedPoolItems.TryDequeue(out item)) {
                    if (mode == PoolGetMode.NonBlocking) {
                        var result = System.Threading.Tasks.Task.FromResult<TPoolItemHandle>(null);
                        TraceSource.ExitReturn(result, $"No unused items! In non-Blocking mode! Returning completed Task!");
                        return result;
                    }

                    var tcs = new System.Threading.Tasks.TaskCompletionSource<TPoolItemHandle>();

                    if (cancellationToken.HasValue) {
                        // A cancelled waiter stays in the queue until Release or Dispose dequeues
                        // it; the continuation below detaches the callback from the token once the
                        // task finishes, whatever the outcome.
                        var registration = cancellationToken.Value.Register(() => tcs.TrySetCanceled());
                        tcs.Task.ContinueWith(_ => registration.Dispose(), CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously, System.Threading.Tasks.TaskScheduler.Default);
                    }

                    taskWaitQueue.Enqueue(tcs);
                    TraceSource.ExitReturn(tcs, $"No unused items! Adding task to queue!");
                    return tcs.Task;
                }
            } finally {
                Unlock();
            }

            TraceSource.TraceInformation($"item available!");
            // The handle is built after Unlock, so GetPoolItemHandleInstance and OnInitialize run
            // without the spin lock held.
            var tpih = MakePoolItemHandle(item);

            if (cancellationToken.HasValue) {
                if (cancellationToken.Value.IsCancellationRequested) {
                    // Disposing the handle runs Release, so the item goes to the next waiter or
                    // back to the unused queue instead of being lost.
                    tpih.Dispose();
                    var result = new System.Threading.Tasks.TaskCompletionSource<TPoolItemHandle>();
                    result.SetCanceled();
                    var task = result.Task;
                    TraceSource.ExitReturn(task, "Got item but task is cancelled!");
                    return task;
                }
            }

            TraceSource.ExitReturn(tpih, "Got item!");
            return System.Threading.Tasks.Task.FromResult(tpih);
        }

        /// <summary>
        /// Returns null at once when no item is unused and never waits.
        /// </summary>
        public TPoolItemHandle TryGet() {
            return GetAsync(PoolGetMode.NonBlocking).GetAwaiter().GetResult();
        }
        #endregion
        #region Internal Methods
        /// <summary>
        /// Called through every handle's release callback. Example: waiters A (cancelled) and B are
        /// queued, so A is dequeued and dropped and B receives a new handle for the item; with no
        /// waiters left, the item joins the unused queue.
        /// </summary>
        internal void Release(TPoolItem item) {
            TraceSource.EnterArg(item);
            ReleaseActionType releaseActionType;

            if (!isDisposed) {
                Lock();
                System.Threading.Tasks.TaskCompletionSource<TPoolItemHandle> tcs;

                do {
                    if (taskWaitQueue.Count > 0) {
                        TraceSource.TraceInformation($"Has waiting Tasks");

                        tcs = taskWaitQueue.Dequeue();

                        if (!tcs.Task.IsCanceled && !tcs.Task.IsFaulted) {
                            TraceSource.TraceInformation($"Waiting Task IsCanceled={tcs.Task.IsCanceled}; IsFaulted={tcs.Task.IsFaulted}");
                            releaseActionType = ReleaseActionType.ConsumedByNextTask;
                        } else {
                            releaseActionType = ReleaseActionType.None;
                        }
                    } else {
                        this.unusedPoolItems.Enqueue(item);
                        tcs = null;
                        releaseActionType = ReleaseActionType.AddedToPool;
                        TraceSource.TraceInformation($"No waiting tasks! Adding to pool!");
                    }
                } while (releaseActionType == ReleaseActionType.None);

                Unlock();
                // Completing the waiter after Unlock keeps any continuation that TrySetResult runs
                // inline from running under the spin lock.
                if ((releaseActionType == ReleaseActionType.ConsumedByNextTask
                    || tcs != null)) {
                    SetTaskCompletionSourceResult(item, tcs);
                }
            } else {
                // After disposal the item enters no queue; OnReleased still receives
                // ConsumedByNextTask.
                releaseActionType = ReleaseActionType.ConsumedByNextTask;
            }

            OnReleased(item, releaseActionType);
            TraceSource.Exit(nameof(Release));
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// isDisposed is set first, so repeat calls return at once and Release stops queuing items
        /// while this method runs.
        /// </summary>
        protected virtual void Dispose(Boolean disposing) {
            if (isDisposed) {
                return;
            }

            isDisposed = true;

            TraceSource.EnterArg(disposing);

            Lock();

            try {
                // If we're waiting for items, cancel the waiting
                while (taskWaitQueue.Count > 0) {
                    TraceSource.TraceInformation("Cancel wait!");
                    var waitingTask = taskWaitQueue.Dequeue();

                    if (!waitingTask.TrySetCanceled()) {
                        waitingTask.TrySetException(new ObjectDisposedException($"{GetType()}.{nameof(Dispose)}() was called!"));
                    }
                }

                // Remove all unused items from internal queue
                TraceSource.TraceInformation("Removing unused items...");
                unusedPoolItems.Clear();

                // Dispose all items
                TraceSource.TraceInformation("Disposing items...");

                // PoolItems holds every item, so items still lent out through live handles are
                // disposed as well.
                foreach (var item in PoolItems) {
                    (item as IDisposable)?.Dispose();
                }
            } finally {
                Unlock();
                TraceSource.Exit(nameof(Dispose));
            }
        }

        protected virtual void OnReleased(TPoolItem item, ReleaseActionType releaseActionType) { }
        #endregion

        /// <summary>
        /// Busy-waits until isLocked swaps from 0 to 1, with SpinWait moving from spinning to
        /// yielding; a thread that calls it again while already holding the lock spins forever.
        /// </summary>
        private void Lock() {
            var spinWait = new SpinWait();

            while (Interlocked.CompareExchange(ref isLocked, 1, 0) != 0) {
                spinWait.SpinOnce();
            }
        }

        private TPoolItemHandle MakePoolItemHandle(TPoolItem item) {
            TraceSource.EnterArg(item);

            try {
                var poolItemHandle = GetPoolItemHandleInstance();

                if (poolItemHandle is null) {
                    throw new NullReferenceException($"{GetType().GetMethod(nameof(GetPoolItemHandleInstance), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).DeclaringType.FullName}.{nameof(GetPoolItemHandleInstance)}() returned null!");
                }

                // Passing Release as the callback ties the handle to this pool: releasing or
                // disposing the handle returns the item here.
                poolItemHandle.Initialize(item, Release);
                return poolItemHandle;
            } finally {
                TraceSource.Exit(nameof(MakePoolItemHandle));
            }
        }

        private void SetTaskCompletionSourceResult(TPoolItem poolItem, System.Threading.Tasks.TaskCompletionSource<TPoolItemHandle> completionSource) {
            TraceSource.EnterArg(poolItem, completionSource);

            try {
                var poolItemHandle = MakePoolItemHandle(poolItem);
                // TrySetResult fails if the waiter was cancelled after Release checked it;
                // disposing the new handle then calls Release again, which passes the item on to
                // the next waiter or the unused queue.
                if (!completionSource.TrySetResult(poolItemHandle)) {
                    poolItemHandle.Dispose();
                }
            } finally {
                TraceSource.Exit(nameof(SetTaskCompletionSourceResult));
            }
        }

        private void Unlock() {
            Interlocked.MemoryBarrier();
            Interlocked.Exchange(ref isLocked, 0);
        }
    }
    /// <summary>
    /// Default pool whose handles are plain PoolItemHandle instances, with a new one created for
    /// each lending.
    /// </summary>
    public class Pool<TPoolItem>: Pool<TPoolItem, PoolItemHandle<TPoolItem>> {
        public Pool(System.Collections.Generic.IEnumerable<TPoolItem> poolItems) : base(poolItems) {
        }

        protected sealed override PoolItemHandle<TPoolItem> GetPoolItemHandleInstance() {
            return new PoolItemHandle<TPoolItem>();
        }
    }
}
