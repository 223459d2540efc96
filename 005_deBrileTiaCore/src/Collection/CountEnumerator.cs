/*
 * Wraps an enumerator and counts its successful steps, so each item comes paired with its index.
 */
using System.Collections;
using System.Collections.Generic;

namespace de.BrileTia.Core.Collection {
    public class CountEnumerator<T> : IEnumerator<KeyValuePair<int, T>> {
        public CountEnumerator(IEnumerator<T> enumerator) {
            Enumerator = enumerator;
            // -1 means before the first element; the first successful MoveNext makes it 0.
            CurrentIndex = -1;
        }

        public KeyValuePair<int, T> Current {
            get {
                // Built anew on each read from the inner Current, so before MoveNext the index is
                // -1.
                return new KeyValuePair<int, T>(CurrentIndex, Enumerator.Current);
            }
        }

        object IEnumerator.Current {
            get {
                return Current;
            }
        }

        public int CurrentIndex {
            get; private set;
        }
        public IEnumerator<T> Enumerator {
            get;
        }

        public void Dispose() {
            Enumerator.Dispose();
        }

        public bool MoveNext() {

            var resu = Enumerator.MoveNext();

            // The index moves only on success, so after the end it stays at count minus one.
            if (resu) {
                CurrentIndex++;
            }

            return resu;
        }

        public void Reset() {
            Enumerator.Reset();
            CurrentIndex = -1;
        }
    }
}
