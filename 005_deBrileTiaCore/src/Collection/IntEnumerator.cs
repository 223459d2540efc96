/*
 * Counts up one at a time from Start to End, both included.
 */
using System.Collections;
using System.Collections.Generic;

namespace de.BrileTia.Core.Collection {
    public sealed class IntEnumerator : IEnumerator<int> {
        private readonly IntEnumerable enumerable;
        private int _Current;

        internal IntEnumerator(IntEnumerable enumerable) {
            this.enumerable = enumerable;
            this.Reset();
        }

        public int Current => this._Current;

        object IEnumerator.Current => Current;

        public void Dispose() {
            
        }

        public bool MoveNext() {
            // Checks before stepping, so End is yielded and int.MaxValue as End stops without
            // overflow.
            if (this._Current >= this.enumerable.End) {
                return false;
            } else {
                this._Current++;
                return true;
            }
        }

        public void Reset() {
            // Starts one below Start so the first MoveNext lands on Start.
            this._Current = this.enumerable.Start - 1;
        }
    }
}
