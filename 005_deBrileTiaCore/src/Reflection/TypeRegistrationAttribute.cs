/*
 * Serves as the base for assembly-level attributes that list types to register; one assembly may
 * carry several of them. The list is fixed at construction and must not be empty. The attribute
 * enumerates its own types, so TypeRegistrationBase can iterate it directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Just a base class for type registrations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public abstract class TypeRegistrationAttribute : Attribute, IEnumerable<Type>
    {
        /// <summary>
        /// Creates a new instance of this type.
        /// </summary>
        /// <param name="types">The types to register.</param>
        public TypeRegistrationAttribute(params Type[] types)
        {
            if (types == null)
            {
                throw new ArgumentNullException(nameof(types));
            }
            // An empty list is refused, but individual null entries are accepted here; the
            // registration scan skips them.
            if (types.Length == 0)
            {
                throw new ArgumentException($"Parameter {nameof(types)} does not have any elements!", nameof(types));
            }

            // The array is kept as passed; no copy is made.
            Types = types;
        }

        /// <summary>
        /// Gets the registered types.
        /// </summary>
        public Type[] Types { get; }

        /// <summary>
        /// Returns an enumarator over the registered types
        /// </summary>
        public IEnumerator<Type> GetEnumerator()
        {
            // The cast selects the generic array enumerator, which the non-generic GetEnumerator
            // of the array does not provide.
            return ((IEnumerable<Type>)Types).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Types.GetEnumerator();
        }
    }
}
