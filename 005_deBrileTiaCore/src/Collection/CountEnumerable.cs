/*
 * Pairs each element of a wrapped sequence with its zero-based position by handing the work to
 * CountEnumerator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace de.BrileTia.Core.Collection {
    public class CountEnumerable<T> : IEnumerable<KeyValuePair<int, T>> {

        public CountEnumerable(IEnumerable<T> enumerable) {
            Enumerable = enumerable;
        }

        public IEnumerable<T> Enumerable {
            get;
        }

        public IEnumerator<KeyValuePair<int, T>> GetEnumerator() {
            // Each call starts a fresh inner enumerator, so positions restart at 0.
            return new CountEnumerator<T>(Enumerable.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
