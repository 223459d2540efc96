/*
 * Resolved target of a relation: the other type's map and the field found there by CLR property
 * name; Create throws when that property is not mapped.
 */
namespace de.BrileTia.Core.Mapper
{
    [System.Diagnostics.DebuggerDisplay("{" + nameof(Map) + "." + nameof(Map.TableName) + "}.{" + nameof(Field) + ".Name}")]
    public class RelationInfo
    {
        private RelationInfo(TypeMap map, FieldInfo info)
        {
            Map = map;
            Field = info;
        }

        public FieldInfo Field { get; }

        public TypeMap Map { get; }

        public static RelationInfo Create(System.Type type, string propertyName)
        {
            var map = MappableObject.GetMap(type);
            var fieldInfo = map.FindFieldByPropertyName(propertyName, true);
            return new RelationInfo(map, fieldInfo);
        }
    }
}
