/*
 * Describes an inclusive integer range: IntEnumerable(2, 4) yields 2, 3, 4, and the one-argument
 * form starts at 0, so IntEnumerable(3) yields 0, 1, 2, 3.
 */
using System.Collections;
using System.Collections.Generic;

namespace de.BrileTia.Core.Collection {
    public sealed class IntEnumerable : IEnumerable<int> {
        /// <summary>
        /// When start is greater than end nothing is yielded.
        /// </summary>
        public IntEnumerable(int start, int end) {
            Start = start;
            End = end;
        }

        public IntEnumerable(int end) : this(0, end) { }

        public int End {
            get;
        }

        public int Start {
            get;
        }

        public IntEnumerator GetEnumerator() {
            return new IntEnumerator(this);
        }

        IEnumerator<int> IEnumerable<int>.GetEnumerator() {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
