/*
 * Puts a private HashSet<T> behind virtual members so subclasses can step into set operations,
 * which HashSet's own methods do not allow. Each member forwards to the inner set; the interface
 * casts only choose the matching member. The explicit ICollection<T>.Add and both non-generic and
 * generic interface GetEnumerator route through this class's virtual Add and GetEnumerator, so
 * overrides also apply to callers using those interfaces.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace de.BrileTia.Core.Collection {
    public abstract class ExtendableHashSet<T> : ISet<T>, IReadOnlyCollection<T>, IDeserializationCallback, ISerializable {
        /// <summary>
        /// Set once in a constructor and never replaced, so the comparer chosen there decides
        /// equality for every operation.
        /// </summary>
        private readonly HashSet<T> internalSet;

        public ExtendableHashSet() {
            internalSet = new HashSet<T>();
        }

        public ExtendableHashSet(IEnumerable<T> collection) {
            // Duplicates in the source collapse into one element, as HashSet does.
            internalSet = new HashSet<T>(collection);
        }

        public ExtendableHashSet(IEqualityComparer<T> comparer) {
            internalSet = new HashSet<T>(comparer);
        }

        public ExtendableHashSet(IEnumerable<T> collection, IEqualityComparer<T> comparer) {
            internalSet = new HashSet<T>(collection, comparer);
        }

        public int Count => ((ICollection<T>)internalSet).Count;

        bool ICollection<T>.IsReadOnly => ((ICollection<T>)internalSet).IsReadOnly;

        /// <summary>
        /// Returns false when the item is already present and the set is unchanged; overrides can
        /// use this to react only to real additions.
        /// </summary>
        public virtual bool Add(T item) {
            return ((ISet<T>)internalSet).Add(item);
        }

        public virtual void Clear() {
            ((ICollection<T>)internalSet).Clear();
        }

        public virtual bool Contains(T item) {
            return ((ICollection<T>)internalSet).Contains(item);
        }

        public virtual void CopyTo(T[] array, int arrayIndex) {
            ((ICollection<T>)internalSet).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// This and the other bulk operations change the inner set directly and do not pass through
        /// Add, Remove or Clear, so overrides of those do not see these changes.
        /// </summary>
        public virtual void ExceptWith(IEnumerable<T> other) {
            ((ISet<T>)internalSet).ExceptWith(other);
        }

        /// <summary>
        /// Returns HashSet's struct enumerator, so foreach on this type avoids boxing; changing the
        /// set while enumerating makes it throw, as HashSet does.
        /// </summary>
        public virtual HashSet<T>.Enumerator GetEnumerator() {
            return internalSet.GetEnumerator();
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
            ((ISerializable)internalSet).GetObjectData(info, context);
        }

        public virtual void IntersectWith(IEnumerable<T> other) {
            ((ISet<T>)internalSet).IntersectWith(other);
        }

        public virtual bool IsProperSubsetOf(IEnumerable<T> other) {
            return ((ISet<T>)internalSet).IsProperSubsetOf(other);
        }

        public virtual bool IsProperSupersetOf(IEnumerable<T> other) {
            return ((ISet<T>)internalSet).IsProperSupersetOf(other);
        }

        public virtual bool IsSubsetOf(IEnumerable<T> other) {
            return ((ISet<T>)internalSet).IsSubsetOf(other);
        }

        public virtual bool IsSupersetOf(IEnumerable<T> other) {
            return ((ISet<T>)internalSet).IsSupersetOf(other);
        }

        public virtual void OnDeserialization(object sender) {
            ((IDeserializationCallback)internalSet).OnDeserialization(sender);
        }

        public virtual bool Overlaps(IEnumerable<T> other) {
            return ((ISet<T>)internalSet).Overlaps(other);
        }

        public virtual bool Remove(T item) {
            return ((ICollection<T>)internalSet).Remove(item);
        }

        public virtual bool SetEquals(IEnumerable<T> other) {
            return ((ISet<T>)internalSet).SetEquals(other);
        }

        public virtual void SymmetricExceptWith(IEnumerable<T> other) {
            ((ISet<T>)internalSet).SymmetricExceptWith(other);
        }

        public virtual void UnionWith(IEnumerable<T> other) {
            ((ISet<T>)internalSet).UnionWith(other);
        }

        /// <summary>
        /// Routes the void interface Add through the virtual bool Add, discarding its result, so
        /// overrides run for ICollection&lt;T&gt; callers too.
        /// </summary>
        void ICollection<T>.Add(T item) {
            this.Add(item);
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator() {
            // Boxes the struct enumerator from the virtual GetEnumerator, so interface enumeration
            // uses any override.
            return this.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
