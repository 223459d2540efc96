/*
 * Mapping metadata for one MappableObject type: the table name, the mapped properties as
 * FieldInfos and the subset marked as primary keys, all fixed when the map is built. Create
 * gathers the public instance properties and keeps only those FieldInfo.Create accepts. Lookups
 * find a field by column name and direction for writes, by CLR property name for naming and
 * relations, and by relation target for another type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace de.BrileTia.Core.Mapper
{
    [System.Diagnostics.DebuggerDisplay("{" + nameof(TableName) + "} Type={" + nameof(Type) + "}, Fields={" + nameof(Fields) + ".Count}")]
    public class TypeMap : IEnumerable<FieldInfo>
    {
        private TypeMap(Type type, string tablename, IList<FieldInfo> fields)
        {
            TableName = tablename;
            Type = type;

            Fields = new ReadOnlyCollection<FieldInfo>(fields);

            // Primary keys are gathered once here, so callers never filter the field list again.
            List<FieldInfo> pks = new List<FieldInfo>();
            foreach(FieldInfo field in fields)
            {
                if ((field.Flags & FieldFlags.PrimaryKey) == FieldFlags.PrimaryKey)
                    pks.Add(field);
            }
            PrimaryKeys = new ReadOnlyCollection<FieldInfo>(pks);
        }

        public ReadOnlyCollection<FieldInfo> Fields { get; }
        public ReadOnlyCollection<FieldInfo> PrimaryKeys { get; }
        public string TableName { get; }
        public Type Type { get; }

        public static TypeMap Create(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));

            if(!typeof(MappableObject).IsAssignableFrom(type))
                throw new ArgumentException("Type is not of MappableObject");

            // The class name is the default table name; a TableNameAttribute replaces it.
            string tablename = type.Name;
            if (Attribute.GetCustomAttribute(type, typeof(TableNameAttribute)) is TableNameAttribute tbl)
                tablename = tbl.TableName;

            List<FieldInfo> fields = new List<FieldInfo>();
            PropertyInfo[] props = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (PropertyInfo prop in props)
            {
                fields.AddIfNotNull(FieldInfo.Create(prop));
            }
            return new TypeMap(type, tablename, fields);
        }

        /// <summary>
        /// Returns the first field in list order whose column name and direction fit, or null; each
        /// field compares names with its own case rule.
        /// </summary>
        public FieldInfo FindField(string name, MapDirection direction, MapConversionFlags flags)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            foreach (FieldInfo field in Fields)
            {
                if (field.Matches(name, direction, flags))
                    return field;
            }

            return null;
        }

        public FieldInfo FindFieldByPropertyName(string name, bool throwIfNotFound)
        {
            FieldInfo fieldresult = null;
            foreach (FieldInfo field in Fields)
            {
                if (field.Property.Name == name)
                {

                    fieldresult = field;
                    break;
                }
            }
            // The NullReferenceException here signals an unknown property name; callers that pass
            // false get null instead.
            if (throwIfNotFound && ((fieldresult == null) || (fieldresult.Name == null)))
                throw new System.NullReferenceException("Property " + name + " not found on Type " + this.Type.FullName);

            return fieldresult;
        }

        public IEnumerator<FieldInfo> GetEnumerator()
        {
            return ((IEnumerable<FieldInfo>)Fields).GetEnumerator();
        }

        /// <summary>
        /// Unknown or non-writable column names are skipped without error, because FindField then
        /// returns null.
        /// </summary>
        public void MapToObject(string fieldname, object value, object target, MapConversionFlags flags)
        {
            FindField(fieldname, MapDirection.ToObject, flags)?.MapValueToObject(value, target, flags);
        }

        /// <summary>
        /// Returns the first field whose relation target map type is the given type or a base of
        /// it; reading Relation may resolve a deferred relation, which builds or fetches the other
        /// type's map.
        /// </summary>
        public bool TryGetRelationFor(Type type, out FieldInfo thisField, out FieldInfo typeField)
        {
            foreach (FieldInfo field in Fields)
            {
                if (field.Relation != null && field.Relation.Map.Type.IsAssignableFrom(type))
                {
                    thisField = field;
                    typeField = field.Relation.Field;
                    return true;
                }
            }
            thisField = null;
            typeField = null;
            return false;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<FieldInfo>)Fields).GetEnumerator();
        }
    }
}
