/*
 * Keeps a thread-safe set of values without duplicates, one per type listed by registration
 * attributes, and exposes it as a read-only collection with change notifications. The base class
 * scans assemblies and calls Register for each listed type. Register asks the derived class for a
 * value through GetActualValue only the first time a type is seen, stores it, and then raises
 * RegistrationAdded followed by CollectionChanged. The initial scan runs inside the base
 * constructor, so types from assemblies that are already loaded are stored before any handler can
 * be attached; only later, dynamically loaded registrations raise events.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Provides an enumerable registration for a certain type.
    /// </summary>
    /// <typeparam name="T">The type of the registered items.</typeparam>
    /// <typeparam name="TRegistrationAttribute">The type of the registration attribute.</typeparam>
    public abstract class EnumerableTypeRegistration<T, TRegistrationAttribute> : TypeRegistrationBase<TRegistrationAttribute>, IEnumerable<T>, INotifyCollectionChanged, IReadOnlyCollection<T> where TRegistrationAttribute : TypeRegistrationAttribute
    {
        /// <summary>
        /// Keyed by the registered type, so each type holds exactly one value even when several
        /// attributes or assemblies list it. This field initializer runs before the base
        /// constructor, which is why Register can already use the dictionary during the initial
        /// scan.
        /// </summary>
        private readonly ConcurrentDictionary<Type, T> list = new ConcurrentDictionary<Type, T>();


        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <param name="dynamic">Specifies whether assemblies loaded later are registered as well.</param>
        public EnumerableTypeRegistration(bool dynamic) : base(dynamic)
        {
        }

        /// <inheritdoc />
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Raised when a new type has registered.
        /// </summary>
        public event LSValueEventHandler<EnumerableTypeRegistration<T, TRegistrationAttribute>, T> RegistrationAdded;

        /// <summary>
        /// Returns the current count of registered items.
        /// </summary>
        public int Count => list.Count;

        /// <inheritdoc />
        public IEnumerator<T> GetEnumerator()
        {
            // Only enumeration is guarded; Count keeps working after disposal and then reports 0
            // because the list has been cleared.
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
            return list.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The base part unsubscribes from assembly loading first, so no new registration can
            // refill the list after it is cleared.
            list.Clear();
        }

        /// <summary>
        /// Returns the item be registered for a certain type.
        /// </summary>
        /// <param name="attribute">The registration attribute.</param>
        /// <param name="type">The registered type.</param>
        /// <returns>The item to register.</returns>
        protected abstract T GetActualValue(TRegistrationAttribute attribute, Type type);

        /// <summary>
        /// Registers a certain type.
        /// </summary>
        /// <param name="attribute">The registration attribute.</param>
        /// <param name="type">The type to register.</param>
        protected sealed override void Register(TRegistrationAttribute attribute, Type type)
        {
            if (IsDisposed)
            {
                //this is not an error, probably dispose had been called while app wasn't closing
                return;
            }
            var added = false;
            // GetActualValue runs only when the type is not yet in the dictionary, and added is set
            // only when this call stored its value, so it marks a first registration. A repeated
            // Register call for the same type raises no events.
            T value;
            if (!list.TryGetValue(type, out value))
            {
                value = GetActualValue(attribute, type);
                added = list.TryAdd(type, value);
            }
            if (added)
            {
                // RegistrationAdded fires before CollectionChanged. Both are raised on the thread
                // that called Register, which for dynamic registrations is the thread loading the
                // assembly.
                RegistrationAdded?.Invoke(this, value);
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value));
            }
        }
    }
}
