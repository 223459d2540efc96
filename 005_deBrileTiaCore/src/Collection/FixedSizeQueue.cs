using System;
using System.Collections.Generic;
using System.Linq;
using de.BrileTia.Core.Threading;

namespace de.BrileTia.Core.Collection {
    /// <summary>
    /// A queue implementation with a fixed amount of entries.
    /// This queue implementation is thread safe when using the <see cref="TryEnqueue"/>,
    /// <see cref="TryDequeue"/>, <see cref="Count"/> and <see cref="Clear"/> methods.
    /// </summary>
    /// <typeparam name="T">Type of queue entries</typeparam>
    public class FixedSizeQueue<T> {

        /// <summary>
        /// A single lock guards head, tail, size and the array, so those fields change together.
        /// </summary>
        private readonly LSSpinLock queueLock = new LSSpinLock();

        private readonly T[] items;
        private int head;
        private int size;
        private int tail;

        /// <summary>
        /// A capacity of 0 gives a queue on which every TryEnqueue fails. A negative capacity
        /// throws from the array allocation.
        /// </summary>
        public FixedSizeQueue(int capacity) {
            items = new T[capacity];
        }

        /// <summary>
        /// The chained constructor runs with an empty array, which sets items to length 0 before
        /// the real array is assigned below.
        /// </summary>
        public FixedSizeQueue(IEnumerable<T> collection)
            :this(Array.Empty<T>()) {
            
            int size;
            if (collection is IReadOnlyCollection<T> readOnlyCollection) {
                size = readOnlyCollection.Count;
            } else {
                // Count() may enumerate the collection once, and the foreach below enumerates it
                // again. A sequence that yields different items each time can make Enqueue throw
                // when it is full.
                size = collection.Count();
            }

            items = new T[size];
            foreach (var item in collection) {
                Enqueue(item);
            }
        }

        /// <summary>
        /// A null array throws at items.Length before the loop.
        /// </summary>
        public FixedSizeQueue(params T[] items)
            : this(items.Length) {
            foreach (var item in items) {
                Enqueue(item);
            }
        }

        /// <summary>
        /// The maximum amount of items taken by this queue
        /// </summary>
        public int Capacity {
            get {
                return items.Length;
            }
        }

        /// <summary>
        /// Referesh the amount of item in this queue
        /// </summary>
        public int Count {
            get {
                using (queueLock.Lock()) {
                    return size;
                }
            }
        }

        /// <summary>
        /// Removes all items from this queue
        /// </summary>
        public void Clear() {
            using (queueLock.Lock()) {
                for (int i = 0; i < items.Length; i++) {
                    // Slots are reset to default so the queue does not keep references to removed
                    // items.
                    items[i] = default;
                }

                head = 0;
                tail = 0;
                size = 0;
            }
        }

        public T Dequeue() {
            if (TryDequeue(out var item)) {
                return item;
            }

            throw new InvalidOperationException("Queue is empty!");
        }

        public void Enqueue(T item) {
            if (!TryEnqueue(item)) {
                throw new InvalidOperationException("To many items!");
            }
        }

        public bool TryDequeue(out T item) {
            using (queueLock.Lock()) {
                if (size == 0) {
                    item = default;
                    return false;
                }


                item = items[head];
                // The slot is cleared so a dequeued reference is not held by the array.
                items[head] = default;
                // The indexes wrap around. With capacity 3, head goes 0, 1, 2, 0. size, rather
                // than head == tail, tells full from empty.
                head = (head + 1) % items.Length;
                size--;


                return true;
            }
        }

        public bool TryEnqueue(T item) {
            using (queueLock.Lock()) {

                // When the queue is full, the item is rejected rather than overwriting the oldest
                // entry.
                if (size == items.Length) {
                    return false;
                }

                items[tail] = item;
                tail = (tail + 1) % items.Length;
                size++;
                return true;
            }
        }
    }
}
