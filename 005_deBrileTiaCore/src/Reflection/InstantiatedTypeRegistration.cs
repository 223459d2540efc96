/*
 * Registers one instance for each listed type, created when the type is first seen and kept in the
 * base collection, so enumeration yields these instances rather than the types themselves.
 */
using System;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Provides a type registration where the value of the type's instance is automatically
    /// created.
    /// </summary>
    /// <typeparam name="TBaseType">The base type of the created instances.</typeparam>
    /// <typeparam name="TRegistrationAttribute">The type of the registration attribute.</typeparam>
    public sealed class InstantiatedTypeRegistration<TBaseType, TRegistrationAttribute> : EnumerableTypeRegistration<TBaseType, TRegistrationAttribute>
        where TRegistrationAttribute : TypeRegistrationAttribute
    {
        /// <inheritdoc />
        public InstantiatedTypeRegistration(bool dynamic) : base(dynamic)
        {
        }

        /// <summary>
        /// Returns a new instance of the type.
        /// </summary>
        /// <param name="attribute">The registration attribute.</param>
        /// <param name="type">The type to instantiate.</param>
        /// <returns>The created instance.</returns>
        protected override TBaseType GetActualValue(TRegistrationAttribute attribute, Type type)
        {
            // The base Register calls this only on a type's first registration, so each type is
            // instantiated once per registration object; converting the result to TBaseType is
            // left to the CreateInstance extension.
            return type.CreateInstance<TBaseType>();
        }
    }
}
