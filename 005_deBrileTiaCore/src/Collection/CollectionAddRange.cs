/*
 * Adds bulk insertion to Collection<T>. Both filling constructors and the array overload feed into
 * AddRange(IEnumerable<T>), which calls Add once per item, so a subclass hook on insertion sees
 * every element.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace de.BrileTia.Core.Collection {
    /// <see cref="Collection{T}"/>
    ///     <see href="https://docs.microsoft.com/en-us/dotnet/api/system.collections.objectmodel.collection-1">
    ///         https://docs.microsoft.com/en-us/dotnet/api/system.collections.objectmodel.collection-1
    ///     </see>
    public class CollectionAddRange<T> : Collection<T> {
        public CollectionAddRange() {

        }

        public CollectionAddRange(params T[] items) {
            // A null source gives an empty collection instead of an exception; AddRange itself
            // does not accept null.
            if (items != null) {
                AddRange(items);
            }
        }

        public CollectionAddRange(IEnumerable<T> items) {
            if (items != null) {
                AddRange(items);
            }
        }

        public void AddRange(IEnumerable<T> items) {
            foreach (var item in items) {
                Add(item);
            }
        }

        public void AddRange(params T[] items) {
            // The cast picks the IEnumerable overload; without it this call would bind to itself
            // and recurse.
            AddRange((IEnumerable<T>)items);
        }
    }
}
