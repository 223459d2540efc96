/*
 * Pairs a selected item with a success flag. Implicit conversions let selection code return an
 * item for success or false for failure, and let callers test the result as a bool or read it as
 * T.
 */
using System;
using System.Diagnostics;

namespace de.BrileTia.UI.Dialogs
{
    public class SelectionDialogResult<T>
    {
        public SelectionDialogResult(bool succeeded, T item)
        {
            Succeeded = succeeded;
            Item = item;
        }
        public SelectionDialogResult(T item) : this(true, item) { }
        public SelectionDialogResult() : this(false, default(T)) { }

        public T Item { get; }
        public bool Succeeded { get; }

        public static implicit operator bool(SelectionDialogResult<T> result)
        {
            return result.Succeeded;
        }
        public static implicit operator SelectionDialogResult<T>(bool falseBool)
        {
            Debug.Assert(falseBool == false);
            // A true value has no item to carry, so it is rejected; in debug builds Debug.Assert
            // flags it first.
            if (falseBool) throw new InvalidOperationException("Can not return a successful result without a item!");

            return new SelectionDialogResult<T>();
        }
        public static implicit operator SelectionDialogResult<T>(T item)
        {
            return new SelectionDialogResult<T>(item);
        }
        /// <summary>
        /// A failed result converts to default(T).
        /// </summary>
        public static implicit operator T(SelectionDialogResult<T> result)
        {
            return result.Item;
        }
    }
}
