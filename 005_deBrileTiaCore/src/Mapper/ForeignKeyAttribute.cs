/*
 * Attribute marking a property as a foreign key that points to a named property on another type;
 * ForeignKeyInfo resolves it when the field is built.
 */
using System;

namespace de.BrileTia.Core.Mapper
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ForeignKeyAttribute : LSAttribute
    {
        public ForeignKeyAttribute(Type type, string propertyName)
        {
            Type = type;
            PropertyName = propertyName;
        }

        public string PropertyName { get; }

        public Type Type { get; }
    }
}
