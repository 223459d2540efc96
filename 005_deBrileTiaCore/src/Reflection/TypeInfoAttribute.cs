/*
 * Attaches a display name and an optional description to a class, is inherited by derived classes,
 * and offers a static lookup of the attribute for a given type. Subclasses can use the protected
 * parameterless constructor and override the virtual properties to supply the name and
 * description, instead of passing them as constructor arguments.
 */
using System;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Use this attribute to provide information for a certain <see cref="IHaveTypeInfo"/> object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TypeInfoAttribute : LSAttribute, ITypeInfo
    {
        /// <inheritdoc />
        public TypeInfoAttribute(string name, string description)
        {
            // Neither value is checked, so null or blank names are stored exactly as given.
            Name = name;
            Description = description;
        }

        /// <inheritdoc />
        public TypeInfoAttribute(string name) : this(name, null)
        {
        }

        /// <summary>
        /// Is protected by default.
        /// </summary>
        protected TypeInfoAttribute()
        {
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public virtual string Description { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public virtual string Name { get; }

        /// <summary>
        /// Returns an instance of this class, assigned to the passed type.
        /// </summary>
        /// <param name="type">The type to inspect.</param>
        /// <param name="errorHandling">The behaviour when no attribute is assigned.</param>
        /// <returns>The assigned attribute.</returns>
        public static TypeInfoAttribute GetInfo(Type type, ErrorHandling errorHandling = ErrorHandling.Null)
        {
            // Delegates to the inherited Get, passing this attribute type. When callers omit
            // errorHandling, the Null mode is passed on.
            return Get<TypeInfoAttribute>(type, errorHandling);
        }
    }
}
