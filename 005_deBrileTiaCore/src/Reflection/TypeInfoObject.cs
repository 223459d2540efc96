/*
 * Serves as the base for objects that carry the TypeInfoAttribute of their own runtime class,
 * looked up once at construction in Throw mode.
 */
using System;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Provides an object describing a type.
    /// </summary>
    public abstract class TypeInfoObject : IHaveTypeInfo
    {
        /// <summary>
        /// Initializes this object.
        /// </summary>
        public TypeInfoObject()
        {
            // GetType() returns the most derived class, so the lookup targets the concrete
            // subclass.
            Info = TypeInfoAttribute.GetInfo(GetType(), ErrorHandling.Throw);
        }

        /// <summary>
        /// Gets the information assigned to the object's <see cref="Type"/>.
        /// </summary>
        public ITypeInfo Info { get; }
    }
}
