/*
 * Resolves a property's foreign key attribute into the referenced type and its public instance
 * property. Create returns null without the attribute, and the constructor throws
 * ArgumentException when the named property is missing, so a bad attribute fails as soon as its
 * field is created.
 */
using System;
using System.Reflection;

namespace de.BrileTia.Core.Mapper
{
    public class ForeignKeyInfo
    {
        private ForeignKeyInfo(Type type, string propertyName)
        {
            Property = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public)
                ?? throw new ArgumentException("Property " + propertyName + " not found on " + type.FullName);
            Type = type;
        }

        public PropertyInfo Property { get; }
        public Type Type { get; }

        public static ForeignKeyInfo Create(PropertyInfo prop)
        {
            if (Attribute.GetCustomAttribute(prop, typeof(ForeignKeyAttribute)) is ForeignKeyAttribute attr)
            {
                return new ForeignKeyInfo(attr.Type, attr.PropertyName);
            }
            return null;
        }
    }
}
