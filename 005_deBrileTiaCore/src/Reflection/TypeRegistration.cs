/*
 * Provides two registrations that collect the listed types themselves instead of values made from
 * them. One accepts any type; the other passes each type through an assignability check against
 * TBaseType. Both inherit scanning, removal of duplicates and change events from
 * EnumerableTypeRegistration.
 */
using System;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Provides a registration of type not caring what type the registered type is.
    /// </summary>
    /// <typeparam name="TRegistrationAttribute">The type of the registration attribute.</typeparam>
    public sealed class TypeRegistration<TRegistrationAttribute> : EnumerableTypeRegistration<Type, TRegistrationAttribute>
        where TRegistrationAttribute : TypeRegistrationAttribute
    {
        /// <inheritdoc />
        public TypeRegistration(bool dynamic) : base(dynamic)
        {
        }

        /// <inheritdoc />
        protected override Type GetActualValue(TRegistrationAttribute attribute, Type type)
        {
            // The type is stored unchanged, so the collection enumerates Type objects.
            return type;
        }
    }

    /// <summary>
    /// Provides a registration of types of a certain base type.
    /// </summary>
    /// <typeparam name="TBaseType">The base type of the registered types.</typeparam>
    /// <typeparam name="TRegistrationAttribute">The type of the registration attribute.</typeparam>
    public sealed class TypeRegistration<TBaseType, TRegistrationAttribute> : EnumerableTypeRegistration<Type, TRegistrationAttribute>
        where TRegistrationAttribute : TypeRegistrationAttribute
    {
        /// <inheritdoc />
        public TypeRegistration(bool dynamic) : base(dynamic)
        {
        }

        /// <inheritdoc />
        protected override Type GetActualValue(TRegistrationAttribute attribute, Type type)
        {
            // The check is delegated to ThrowIfNotAssignableFrom before the type is stored.
            // Whatever it raises escapes through Register, that is, from the base constructor's
            // scan or from an assembly load event.
            typeof(TBaseType).ThrowIfNotAssignableFrom(type);
            return type;
        }
    }
}
