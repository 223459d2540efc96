/*
 * Describes one mapped property of a mappable type. Create reads the property's mapping attribute,
 * works out an Auto direction from the property's getter and setter, and returns null for unmarked
 * properties so the type map skips them. Each instance keeps the property's accessors, column
 * name, flags, string limit, fallback value, foreign key and relation. GetValueFromObject and
 * MapValueToObject move a value out of or into an object through those accessors, turn empty or
 * overlong strings into null or a shortened string, and shift DateTime kinds when the UTC flag is
 * set. DirectionIsValid and Matches let a type map pick the field for a column name and direction.
 */
using System;
using System.Reflection;

namespace de.BrileTia.Core.Mapper
{
    [System.Diagnostics.DebuggerDisplay("{" + nameof(Name) + "} Property={" + nameof(Property) + "." + nameof(PropertyInfo.Name) + "}, Direction={" + nameof(Direction) + "}, Relation={" + nameof(Relation) + " != null}")]
    public class FieldInfo
    {
        /// <summary>
        /// Cached relation target; it only holds a result once relationInitialized is true.
        /// </summary>
        private RelationInfo _Relation;

        /// <summary>
        /// Stays false only when a relation attribute names a type that is not assignable from the
        /// declaring type; the Relation getter then resolves it on first read.
        /// </summary>
        private bool relationInitialized;

        private FieldInfo(PropertyInfo prop, MappableAttribute mappable)
        {
            Property = prop;
            // The attribute's name wins; without one the column name equals the property name.
            Name = mappable.Name ?? prop.Name;
            Direction = mappable.Direction;

            // Null when the property has no foreign key attribute; a foreign key that names a
            // missing property throws here, so creating the whole field fails.
            ForeignKey = ForeignKeyInfo.Create(prop);

            Flags = mappable.Flags;
            MaxStringLength = mappable.MaxStringLength;
            FallbackValueIfNull = mappable.FallbackValueIfNull;

            // A separate primary key attribute adds the PrimaryKey flag on top of whatever flags
            // the mappable attribute set.
            if (Attribute.IsDefined(prop, typeof(PrimaryKeyAttribute)))
                Flags |= FieldFlags.PrimaryKey;

            // The setter is fetched even when it is non-public, while the getter must be public; a
            // missing accessor leaves its MethodInfo null.
            if (Property.CanWrite)
                SetMethodInfo = Property.GetSetMethod(true);
            if (Property.CanRead)
                GetMethodInfo = Property.GetGetMethod();

            RelationAttribute rel = (RelationAttribute)Attribute.GetCustomAttribute(prop, typeof(RelationAttribute));
            // Without a relation attribute, Relation stays null and counts as resolved.
            if (rel != null)
            {
                // Relations to this type or one of its bases are resolved right away; any other
                // relation type leaves relationInitialized false until Relation is first read.
                if (rel.Type.IsAssignableFrom(prop.DeclaringType))
                {
                    _Relation = RelationInfo.Create(rel.Type, rel.PropertyName);
                    relationInitialized = true;
                }
            }
            else
                relationInitialized = true;
        }

        public MapDirection Direction { get; }

        public object FallbackValueIfNull { get; }

        public FieldFlags Flags { get; }

        public ForeignKeyInfo ForeignKey { get; }

        public MethodInfo GetMethodInfo { get; }

        public int MaxStringLength { get; }

        public string Name { get; }

        public PropertyInfo Property { get; }

        /// <summary>
        /// Resolves a deferred relation on first read by reading the attribute again, then caches
        /// it, so later reads return the same RelationInfo.
        /// </summary>
        public RelationInfo Relation
        {
            get
            {
                if (!relationInitialized)
                {
                    RelationAttribute rel = (RelationAttribute)Attribute.GetCustomAttribute(Property, typeof(RelationAttribute));
                    _Relation = RelationInfo.Create(rel.Type, rel.PropertyName);
                    relationInitialized = true;
                }
                return _Relation;
            }
        }

        public MethodInfo SetMethodInfo { get; }

        /// <summary>
        /// A property without a mappable attribute yields null, which TypeMap.Create drops. An
        /// explicit direction is checked against the accessors: a write-only property cannot map
        /// FromObject, a read-only one cannot map ToObject. Auto is replaced by what the accessors
        /// allow, e.g. a get-only property becomes FromObject and a get/set property
        /// FromObject|ToObject, and the result is written back into the attribute object the
        /// constructor reads.
        /// </summary>
        public static FieldInfo Create(PropertyInfo prop)
        {
            MappableAttribute attr = Attribute.GetCustomAttribute(prop, typeof(MappableAttribute)) as MappableAttribute;
            if (attr != null)
            {
                if (attr.Direction != MapDirection.Auto)
                {
                    if (!prop.CanRead && (attr.Direction & MapDirection.FromObject) == MapDirection.FromObject)
                        throw new InvalidOperationException(
                            $"Property {prop.Name} is WriteOnly! Map Direction {attr.Direction} is invalid!");
                    if (!prop.CanWrite && (attr.Direction & MapDirection.ToObject) == MapDirection.ToObject)
                        throw new InvalidOperationException(
                            $"Property {prop.Name} is ReadOnly! Map Direction {attr.Direction} is invalid!");
                }
                else
                {
                    attr.Direction = (prop.CanRead ? MapDirection.FromObject : MapDirection.None) | (prop.CanWrite ? MapDirection.ToObject : MapDirection.None);
                }

                return new FieldInfo(prop, attr);
            }

            return null;
        }

        /// <summary>
        /// The declared direction decides first; with IgnoreDirection a field is still usable in
        /// any direction its accessor supports, e.g. a ToObject-only field with a getter passes a
        /// FromObject request.
        /// </summary>
        public bool DirectionIsValid(MapDirection dir, MapConversionFlags flags)
        {
            if (Direction.HasFlag(dir))
                return true;

            if (flags.HasFlag(MapConversionFlags.IgnoreDirection))
            {
                if (dir == MapDirection.ToObject && Property.CanWrite)
                    return true;
                if (dir == MapDirection.FromObject && Property.CanRead)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false with a null value when reading is not allowed for this field, so callers
        /// skip the field instead of failing. Getter exceptions are rethrown wrapped with the
        /// column name.
        /// </summary>
        public virtual bool GetValueFromObject(object targetObject, MapConversionFlags flags, out object value)
        {
            if (!DirectionIsValid(MapDirection.FromObject, flags))
            {
                value = null;
                return false;
            }
            try
            {
                value = GetMethodInfo.Invoke(targetObject, null);
            }
            catch (Exception e)
            {
                throw new Exception("Can not call 'GetMethodInfo.Invoke(targetObject, null)' on field "+this.Name, e);
            }

            // Empty strings become null when SetStringToNullIfEmpty is set; longer strings are cut
            // when MaxStringLength is positive, e.g. a limit of 5 turns "abcdefgh" into "abcde",
            // while -1 or 0 means no cut.
            if (value is string)
            {
                string st = (string) value;
                if (string.IsNullOrEmpty(st))
                {
                    if ((Flags & FieldFlags.SetStringToNullIfEmpty) == FieldFlags.SetStringToNullIfEmpty)
                    {
                        value = null;
                    }
                }
                else if (MaxStringLength > 0 && st.Length > MaxStringLength)
                {
                    value = st.Substring(0, MaxStringLength);
                }
            }
            else if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                // Only Local values are converted to UTC; Utc and Unspecified kinds pass through
                // unchanged.
                if (flags.HasFlag(MapConversionFlags.UTCDateTime) && dt.Kind == DateTimeKind.Local)
                {
                    value = dt.ToUniversalTime();
                }
            }

            return true;
        }

        /// <summary>
        /// Does not check the direction itself; TypeMap.MapToObject only calls it on a field found
        /// for ToObject. Every failure, conversion and setter errors included, is rethrown as a
        /// MapException carrying the property, the value after fallback substitution and the
        /// target.
        /// </summary>
        public virtual void MapValueToObject(object value, object targetObject,MapConversionFlags flags)
        {
            try
            {
                // Null or DBNull cannot be stored in a property type that cannot hold null, so the
                // configured fallback value is used instead.
                if ((value == null || value is DBNull) && !Property.PropertyType.CanBeNull())
                {
                    value = FallbackValueIfNull;
                }

                // The string and DateTime rules below look at the value before conversion and
                // replace the converted result.
                object chTypeValue = value.ChangeType(Property.PropertyType);
                if (value is string)
                {
                    string st = (string) value;
                    if (string.IsNullOrEmpty(st))
                    {
                        if ((Flags & FieldFlags.SetStringToNullIfEmpty) == FieldFlags.SetStringToNullIfEmpty)
                        {
                            chTypeValue = null;
                        }
                    }
                    else if (MaxStringLength > 0 && st.Length > MaxStringLength)
                    {
                        chTypeValue = st.Substring(0, MaxStringLength);
                    }
                }
                else if (value is DateTime)
                {
                    DateTime dt = (DateTime) value;
                    // Mirror of the read side: a Utc value becomes local time when UTCDateTime is
                    // set, so a value read and written back regains its Local kind.
                    if (flags.HasFlag(MapConversionFlags.UTCDateTime) && dt.Kind == DateTimeKind.Utc)
                    {
                        chTypeValue = dt.ToLocalTime();
                    }
                }

                SetMethodInfo.Invoke(targetObject, new object[] { chTypeValue });
            }
            catch (Exception e)
            {
                throw new MapException(e, Property, value, targetObject);
            }
        }

        public bool Matches(string name, MapDirection direction, MapConversionFlags flags)
        {
            if (DirectionIsValid(direction, flags))
                return Matches(name);
            return false;
        }

        /// <summary>
        /// Equal length plus a match at index 0 amounts to a whole-string comparison,
        /// case-insensitive when IgnoreCaseOnFieldSearch is set, which the default flags include,
        /// so "ID" matches a field named "Id" by default.
        /// </summary>
        public bool Matches(string name)
        {
            if (name.Length == Name.Length)
            {
                return
                    name.IndexOf(Name,
                        (Flags & FieldFlags.IgnoreCaseOnFieldSearch) == FieldFlags.IgnoreCaseOnFieldSearch
                            ? StringComparison.OrdinalIgnoreCase
                            : StringComparison.Ordinal) == 0;
            }
            return false;
        }
    }
}
