/*
 * Records when the set last changed: Add and Remove update the time only when they change the set,
 * while Clear and deserialization always update it.
 */
using System;
using System.Collections.Generic;

namespace de.BrileTia.Core.Collection {
    public class HashSetLastChangeAtDateTime<T> : ExtendableHashSet<T> {
        /// <summary>
        /// Holds default(DateTime) until the first recorded change and uses local time.
        /// </summary>
        public DateTime LastChangeAt {
            get; private set;
        }

        public override bool Add(T item) {
            if (base.Add(item)) {
                UpdateLastChangeAt();
                return true;
            }

            return false;
        }

        public override void Clear() {
            base.Clear();
            UpdateLastChangeAt();
        }

        public override void OnDeserialization(object sender) {
            base.OnDeserialization(sender);
            UpdateLastChangeAt();
        }

        public override bool Remove(T item) {
            if (base.Remove(item)) {
                UpdateLastChangeAt();
                return true;
            }

            return false;
        }

        private void UpdateLastChangeAt() {
            LastChangeAt = DateTime.Now;
        }
    }
}
