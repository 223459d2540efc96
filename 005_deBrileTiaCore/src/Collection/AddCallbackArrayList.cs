/*
 * Makes ArrayList's Add report each new item and its index to a callback given at construction.
 */
using System;
using System.Collections;

namespace de.BrileTia.Core.Collection {
    public class AddCallbackArrayList : ArrayList {
        private readonly Action<int, object> addedCallback;

        public AddCallbackArrayList(Action<int, object> addedCallback)
            :base(1) {
            this.addedCallback = addedCallback;
        }

        public override int Add(object value) {
            var addedIndex = base.Add(value);
            // Runs after the item is stored, so the callback already finds it in the list.
            this.addedCallback(addedIndex, value);
            return addedIndex;
        }
    }
}
