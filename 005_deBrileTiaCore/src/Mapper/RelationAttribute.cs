/*
 * Declares that a property relates to a named property on another mappable type; both arguments
 * are required and null throws at construction. FieldInfo turns it into a RelationInfo.
 */
using System;

namespace de.BrileTia.Core.Mapper
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class RelationAttribute : LSAttribute
    {
        public RelationAttribute(Type type, string nameOfTargetProperty)
        {
            Type = type ?? throw new ArgumentNullException(nameof(type));
            PropertyName = nameOfTargetProperty ?? throw new ArgumentNullException(nameof(nameOfTargetProperty));
        }

        public string PropertyName { get; }

        public Type Type { get; }
    }
}
