/*
 * Base class and static entry points of the mapper. Each operation first fetches the TypeMap for
 * the object's runtime type from a shared cache, filled under a lock on first request, then works
 * through that map's FieldInfos: reads go through GetValueFromObject and are collected by column
 * name, writes go through TypeMap.MapToObject for each key of the source. Instance methods forward
 * to the static overloads with this, and the virtual ones give subclasses one place to change
 * behavior. Helpers build qualified column names, merge and compare objects, resolve relations
 * between two types and check string lengths.
 */
using System;
using System.Collections.Generic;

namespace de.BrileTia.Core.Mapper
{
    [Serializable]
    public abstract class MappableObject : IMappable
    {
        /// <summary>
        /// Serializes every lookup and insert on the map cache, so two threads cannot build and add
        /// a map for the same type at once.
        /// </summary>
        private static readonly object createLock = new object();

        /// <summary>
        /// One TypeMap per runtime type, built on first use and never removed.
        /// </summary>
        private static readonly Dictionary<Type, TypeMap> maps = new Dictionary<Type, TypeMap>();

        public static string GetFieldByPropertyName<T>(string property, bool includeTableName = true) where T : MappableObject
        {
            return GetFieldByPropertyName(typeof(T), property, includeTableName);
        }

        /// <summary>
        /// Returns the column name for a CLR property, qualified with the table name by default,
        /// e.g. property Id mapped as ID on table Orders gives "Orders.ID". An unknown property
        /// throws from FindFieldByPropertyName.
        /// </summary>
        public static string GetFieldByPropertyName(Type type, string property, bool includeTableName = true)
        {
            TypeMap map = GetMap(type);
            string fieldname = map.FindFieldByPropertyName(property, true).Name;

            if (!includeTableName)
                return fieldname;
            return map.TableName + "." + fieldname;
        }

        /// <summary>
        /// Qualifies a column of one type with the table name of another, e.g. table Orders with
        /// column ID of type Item gives "Orders.ID"; for equal types it is the plain qualified
        /// name.
        /// </summary>
        public static string GetFieldByPropertyNameWithTableNameFrom(Type tableNameFrom, Type type, string property)
        {
            if (tableNameFrom == type)
                return GetFieldByPropertyName(type, property, true);
            return GetMap(tableNameFrom).TableName + "." +GetFieldByPropertyName(type, property, false);
        }

        public static string GetFieldByPropertyNameWithTableNameFrom<TTableNameFrom, T>(string property) where TTableNameFrom : MappableObject where T : MappableObject
        {
            return GetFieldByPropertyNameWithTableNameFrom(typeof(TTableNameFrom), typeof(T), property);
        }

        public static IEnumerable<FieldInfo> GetFields<T>(bool includePrimary = false) where T : MappableObject
        {
            return GetFields(typeof(T), includePrimary);
        }

        /// <summary>
        /// Iterator method: the map is fetched only when enumeration starts. Without
        /// includePrimary, primary key fields are skipped; with it every field is returned.
        /// </summary>
        public static IEnumerable<FieldInfo> GetFields(Type type, bool includePrimary = false)
        {
            TypeMap map = GetMap(type);
            foreach (FieldInfo field in map.Fields)
            {
                if ((!includePrimary && (field.Flags & FieldFlags.PrimaryKey) != FieldFlags.PrimaryKey) || includePrimary)
                    yield return field;
            }
        }

        public static TypeMap GetMap<T>() where T : MappableObject
        {
            return GetMap(typeof(T));
        }

        /// <summary>
        /// A type that is not a MappableObject makes TypeMap.Create throw, so nothing is cached and
        /// the next request throws again. Create runs inside the lock; relation resolution that
        /// calls back into GetMap on the same thread re-enters it, which a C# lock permits.
        /// </summary>
        public static TypeMap GetMap(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));

            lock (createLock)
            {
                if (!maps.ContainsKey(type))
                {
                    maps.AddIfNotNull(type, TypeMap.Create(type));
                }
                return maps[type];
            }
        }

        public static IEnumerable<FieldInfo> GetPrimaryKeyInfos(MappableObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return GetPrimaryKeyInfos(obj.GetType());
        }

        /// <summary>
        /// Returns the primary key list TypeMap computed once when it was built.
        /// </summary>
        public static IEnumerable<FieldInfo> GetPrimaryKeyInfos(Type type)
        {
            return GetMap(type)?.PrimaryKeys;
        }

        public static IEnumerable<FieldInfo> GetPrimaryKeyInfos<T>() where T : MappableObject
        {
            return GetPrimaryKeyInfos(typeof(T));
        }

        /// <summary>
        /// Column names of primary key fields only, with their current values after the read rules.
        /// </summary>
        public static Dictionary<string, object> GetPrimaryValues(MappableObject obj, MapConversionFlags flags)
        {
            return GetValues(obj, flags, f => (f.Flags & FieldFlags.PrimaryKey) == FieldFlags.PrimaryKey);
        }

        public static Dictionary<string, object> GetPrimaryValues(MappableObject obj)
        {
            return GetPrimaryValues(obj, MapConversionFlags.None);
        }

        public static void GetRelation<TLeft, TRight>(out FieldInfo leftInfo, out FieldInfo rightInfo) where TLeft : MappableObject where TRight : MappableObject
        {
            GetRelation(typeof(TLeft), out leftInfo, typeof(TRight), out rightInfo);
        }

        /// <summary>
        /// Throws RelationNotFoundException when neither type declares a relation to the other.
        /// </summary>
        public static void GetRelation(Type leftInfoType, out FieldInfo leftInfo, Type rightInfoType, out FieldInfo rightInfo)
        {
            if (!TryGetRelation(leftInfoType, out leftInfo, rightInfoType, out rightInfo))
            {
                throw new RelationNotFoundException(leftInfoType, rightInfoType);
            }
        }

        public static string GetTableName(Type type)
        {
            return GetMap(type).TableName;
        }

        public static string GetTableName<T>() where T : MappableObject
        {
            return GetTableName(typeof(T));
        }

        /// <summary>
        /// Uses the runtime type, so a subclass instance gets its own table name.
        /// </summary>
        public static string GetTableName(MappableObject mappableObject)
        {
            if (mappableObject == null)
                throw new ArgumentNullException(nameof(mappableObject));
            return GetTableName(mappableObject.GetType());
        }

        /// <summary>
        /// Matches by CLR property name, not column name, and only for fields readable under the
        /// given flags; a field that exists but cannot be read FromObject is reported as not found.
        /// </summary>
        public static object GetValueByProperty(MappableObject obj, string propName, MapConversionFlags flags)
        {
            if (propName == null)
                throw new ArgumentNullException(nameof(propName));
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            TypeMap map = GetMap(obj.GetType());
            foreach (FieldInfo field in map.Fields)
            {
                if (field.Property.Name == propName && field.GetValueFromObject(obj, flags, out object value))
                    return value;
            }
            throw new InvalidOperationException("Property " + propName + " not found on object of type " + obj.GetType().FullName);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two fields share a column name, so column
        /// names must be unique per type. Fields whose direction check fails are left out.
        /// </summary>
        public static Dictionary<string, object> GetValues(MappableObject obj, MapConversionFlags flags, Predicate<FieldInfo> filter)
        {
            Dictionary<string, object> retVal = new Dictionary<string, object>();
            foreach (DetailedValue val in GetValuesDetailed(obj, flags, filter))
            {
                retVal.Add(val.FieldName, val.Value);
            }
            return retVal;
        }

        public static Dictionary<string, object> GetValues(MappableObject obj, MapConversionFlags flags, bool includePrimaryKeys)
        {
            return GetValues(obj, flags, (FieldInfo f) => CheckIfFieldIsNotAPrimaryField(f, includePrimaryKeys));
        }

        public static IEnumerable<DetailedValue> GetValuesDetailed(MappableObject obj, MapConversionFlags flags, bool includePrimaryKeys)
        {
            return GetValuesDetailed(obj, flags, (FieldInfo f) => CheckIfFieldIsNotAPrimaryField(f, includePrimaryKeys));
        }
        /// <summary>
        /// Iterator method: the null check and map lookup run only when the result is first
        /// enumerated, not at the call. A null filter accepts every field.
        /// </summary>
        public static IEnumerable<DetailedValue> GetValuesDetailed(MappableObject obj, MapConversionFlags flags, Predicate<FieldInfo> filter)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            TypeMap map = GetMap(obj.GetType());
            foreach (FieldInfo field in map)
            {
                if (filter == null || filter(field))
                {
                    if (field.GetValueFromObject(obj, flags, out object value))
                        yield return new DetailedValue(field.Name, value, field, map);
                }
            }
        }

        /// <summary>
        /// Erstellt ein neues Objekt und mappt die Werte hinein
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="values"></param>
        /// <returns></returns>
        public static T Map<T>(ColumnValueSource values) where T : IMappable, new()
        {
            // T needs a public parameterless constructor; the values go through the new object's
            // own Map.
            T retval = new T();
            retval.Map(values);
            return retval;
        }

        /// <summary>
        /// Each source key is looked up as a column name for the ToObject direction; keys with no
        /// matching writable field are ignored, and a failing conversion stops the loop with a
        /// MapException, leaving earlier fields already set.
        /// </summary>
        public static void Map(MappableObject obj, ColumnValueSource source, MapConversionFlags flags)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            TypeMap map = GetMap(obj.GetType());

            foreach (KeyValuePair<string, object> kv in source)
            {
                map.MapToObject(kv.Key, kv.Value, obj, flags);
            }
        }

        public static void MapByProperty(string propName, object value, MappableObject obj)
        {
            MapByProperty(propName, value, obj, MapConversionFlags.None);
        }

        /// <summary>
        /// The name is matched as a column name through MapToObject, the same way as keys in Map;
        /// it equals the property name only when the mappable attribute sets no name.
        /// </summary>
        public static void MapByProperty(string propName, object value, MappableObject obj, MapConversionFlags flags)
        {
            if (propName == null)
                throw new ArgumentNullException(nameof(propName));

            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            TypeMap map = GetMap(obj.GetType());
            map.MapToObject(propName, value, obj, flags);
        }

        /// <summary>
        /// Führt ein Merge des Source in den Target Values durch,
        /// dabei werden die Values von Source dort in Target gemapped, wo die Values im Target Default Werte haben
        /// (Beispiel:
        /// 
        ///     Target.Dokument.DokumentID hat Wert 0    (Wert ist default für Integer)        =>  Übernehme Wert aus Source (z.B. 1)
        ///     
        ///     ansonsten
        ///     
        ///     Target.Dokument.DokumentID hat Wert "DEW-1000"
        ///     Source.Dokument.DokumentID hat Wert "DEW"   =>  Ignorieren, da Wert in Target bereits gesetzt      
        ///     
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="target"></param>
        /// <param name="source"></param>
        public static void Merge<T>(T target, T source) where T : IMappable
        {
            // Primary keys are excluded on both sides, so a merge never writes a key field.
            var targetvalues = target.GetValues(false);
            var mappable = new Dictionary<string, object>();
            foreach (var sourceValue in source.GetValues(false))
            {
                if (targetvalues.ContainsKey(sourceValue.Key))
                {
                    var targetValue = targetvalues[sourceValue.Key];
                    bool doMerge = false;
                    // Strings count as empty when null or whitespace, e.g. a target of " " takes a
                    // source "DEW", but keeps its value when the source is "". Other values, null
                    // included, go through IsDefaultValue.
                    if (targetValue != null && targetValue.GetType() == typeof(string))
                    {
                        if (string.IsNullOrWhiteSpace(targetValue.ToString()))
                        {
                            if (!string.IsNullOrWhiteSpace(sourceValue.Value?.ToString()))
                            {
                                doMerge = true;
                            }
                        }
                    }
                    else if (targetValue.IsDefaultValue() && !sourceValue.Value.IsDefaultValue())
                    {
                        doMerge = true;
                    }
                    if (doMerge)
                    {
                        mappable.Add(sourceValue.Key, sourceValue.Value);
                    }
                }
            }
            // All chosen values are written in a single Map call, so they go through the normal
            // column matching and conversion.
            target.Map(mappable);
        }

        public static bool TryGetRelation<TLeft, TRight>(out FieldInfo leftInfo, out FieldInfo rightInfo) where TLeft : MappableObject where TRight : MappableObject
        {
            return TryGetRelation(typeof(TLeft), out leftInfo, typeof(TRight), out rightInfo);
        }

        /// <summary>
        /// The left map is asked first; if it has no relation to the right type, the right map is
        /// asked with the out arguments swapped, so leftInfo always belongs to the left type and
        /// rightInfo to the right type.
        /// </summary>
        public static bool TryGetRelation(Type leftInfoType, out FieldInfo leftInfo, Type rightInfoType, out FieldInfo rightInfo)
        {
            if (GetMap(leftInfoType).TryGetRelationFor(rightInfoType, out leftInfo, out rightInfo))
                return true;
            else if (GetMap(rightInfoType).TryGetRelationFor(leftInfoType, out rightInfo, out leftInfo))
                return true;
            leftInfo = null;
            rightInfo = null;
            return false;
        }

        /// <summary>
        /// Reads strings straight through the getter, so unlike GetValueFromObject nothing is cut;
        /// the first string longer than its limit throws. A limit of -1, the attribute default,
        /// skips the check.
        /// </summary>
        public static void ValidateStringLengths(MappableObject obj)
        {
            foreach (FieldInfo field in GetMap(obj.GetType()).Fields)
            {
                if (field.Property.PropertyType == typeof(string) && field.MaxStringLength != -1)
                {
                    string s = (string) field.GetMethodInfo.Invoke(obj, null);
                    if (s != null && s.Length > field.MaxStringLength)
                    {
                        throw new ValidateStringLengthException(field, s);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a read value with its column name, the field that produced it and the map it came
        /// from, so callers can see the metadata behind each value.
        /// </summary>
        public sealed class DetailedValue
        {
            public DetailedValue(string fieldName, object value, FieldInfo fieldInfo, TypeMap map)
            {
                FieldName = fieldName;
                Value = value;
                FieldInfo = fieldInfo;
                Map = map;
            }

            public FieldInfo FieldInfo { get; }

            public string FieldName { get; }

            public TypeMap Map { get; }

            public object Value { get; }
        }

        #region IMappableObject Members

        /// <summary>
        /// The overloads without flags forward to the virtual ones with MapConversionFlags.None, so
        /// a subclass overriding the virtual overload changes both.
        /// </summary>
        public Dictionary<string, object> GetPrimaryValues()
        {
            return GetPrimaryValues(MapConversionFlags.None);
        }

        public virtual Dictionary<string, object> GetPrimaryValues(MapConversionFlags flags)
        {
            return GetPrimaryValues(this, flags);
        }

        /// <summary>
        /// Gibt den Tabellennamen des Objektes zurück
        /// </summary>
        /// <returns></returns>
        public virtual string GetTableName()
        {
            return GetTableName(this);
        }

        public virtual object GetValueByProperty(string propname, MapConversionFlags flags)
        {
            return GetValueByProperty(this, propname, flags);
        }

        public object GetValueByProperty(string propname)
        {
            return GetValueByProperty(propname, MapConversionFlags.None);
        }

        public Dictionary<string, object> GetValues(bool includePrimaryKeys = false)
        {
            return GetValues(MapConversionFlags.None, includePrimaryKeys);
        }

        public virtual Dictionary<string, object> GetValues(MapConversionFlags flags, bool includePrimaryKeys = false)
        {
            return GetValues(this, flags, includePrimaryKeys);
        }

        public IEnumerable<DetailedValue> GetValuesDetailed(MapConversionFlags flags, bool includePrimaryKeys)
        {
            return GetValuesDetailed(this, flags, includePrimaryKeys);
        }

        public IEnumerable<DetailedValue> GetValuesDetailed(MapConversionFlags flags, Predicate<FieldInfo> filter)
        {
            return GetValuesDetailed(this, flags, filter);
        }

        public void Map(ColumnValueSource source)
        {
            Map(source, MapConversionFlags.None);
        }

        public virtual void Map(ColumnValueSource source, MapConversionFlags flags)
        {
            Map(this, source, flags);
        }

        /// <summary>
        /// Maps with no conversion flags; no instance overload takes flags.
        /// </summary>
        public virtual void MapByProperty(string propName, object value)
        {
            MapByProperty(propName, value, this);
        }

        /// <summary>
        /// True for every field when includePrimaryKeys is set, otherwise only for fields without
        /// the PrimaryKey flag; it is the filter behind the includePrimaryKeys overloads.
        /// </summary>
        private static bool CheckIfFieldIsNotAPrimaryField(FieldInfo fieldInfo, bool includePrimaryKeys)
        {
            return (!includePrimaryKeys && (fieldInfo.Flags & FieldFlags.PrimaryKey) != FieldFlags.PrimaryKey) || includePrimaryKeys;
        }

        #endregion
    }

    /// <summary>
    /// Extensions that work on any IMappable by copying or comparing value dictionaries.
    /// </summary>
    public static class MappableObjectExtension
    {
        /// <summary>
        /// Erstellt eine Kopie des IMappable (auch mit PrimaryFields) ohne dieses zu speichern.
        /// Die Spalten werden so gemappt, wie sie in der Datenbank bereits vorhanden sind
        /// (Warning: Kann dennoch referenzieren, sichergehen daß Datentypen mit Nutzmanipulation, wie z.B. Datum nur kopiert werden können)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T CloneMappable<S, T>(this S source) where S : IMappable where T : S
        {
            // T needs a public parameterless constructor. Primary keys are included, so the clone
            // carries the source's key values, and everything passes through Map's normal column
            // matching.
            T retval = (T)Activator.CreateInstance(typeof(T));
            var values = source.GetValues(true);

            retval.Map(values);
            return retval;
        }

        /// <summary>
        /// Liefert alle Werte die im Right IMappable null oder ungleich zu Linkem Mappable sind 
        /// (also im Right) nicht gefüllt sind bzw. vom Linken IMappable abweichen
        /// </summary>
        /// <param name="left">Mappable Linkes Object</param>
        /// <param name="right">Mappable (other) Rechtes Object</param>
        /// <returns></returns>
        public static Dictionary<string, object> GetChanged(this IMappable left, IMappable right, bool includePK)
        {
            // gibt alle Felder /Properties des left MAppables zurück welches im right nicht gefüllt oder geändert ist
            Dictionary<string, object> retVal = new Dictionary<string, object>();

            var rightValues = right.GetValues(includePK);

            // Only keys of left are compared; a key missing in right counts as null there.
            foreach (var kvl in left.GetValues(includePK))
            {
                object rightValue = null;
                if (rightValues.ContainsKey(kvl.Key))
                {
                    rightValue = rightValues[kvl.Key];
                }
                // Equal values and pairs that are both null are skipped; for each difference the
                // right side's value is returned, e.g. left {A:1, B:null, C:2} and right {A:1,
                // B:5} give {B:5, C:null}.
                if (kvl.Value != null || rightValue != null)
                {
                    if ((kvl.Value == null && rightValue != null) ||
                        (kvl.Value != null && rightValue == null) ||
                        !kvl.Value.Equals(rightValue))
                    {
                        retVal.Add(kvl.Key, rightValue);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Looks up by runtime type, so a subclass instance gets the subclass's map; a type that is
        /// not a MappableObject throws from TypeMap.Create.
        /// </summary>
        public static TypeMap GetMap(this IMappable obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return MappableObject.GetMap(obj.GetType());
        }
    }
}
