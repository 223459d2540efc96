/*
 * Marks a property as mapped and carries its settings: column name (the property name when null),
 * direction (Auto lets FieldInfo derive it), flags, string limit (-1 for none) and a fallback for
 * null. Setting Flags replaces DefaultFlags instead of adding to them.
 */
using System;
using System.Data.Common;

namespace de.BrileTia.Core.Mapper
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class MappableAttribute : LSAttribute, IName
    {
        public MapDirection Direction { get; set; } = MapDirection.Auto;

        public FieldFlags Flags { get; set; } = DefaultFlags;

        public int MaxStringLength { get; set; } = -1;

        public MappableAttribute()
        {
        }

        public MappableAttribute(string name)
        {
            Name = name;
        }

        #region IName Members

        public object FallbackValueIfNull { get; set; }

        public string Name { get; set; }

        #endregion

        public static readonly FieldFlags DefaultFlags = FieldFlags.SetStringToNullIfEmpty | FieldFlags.IgnoreCaseOnFieldSearch;
    }
}
