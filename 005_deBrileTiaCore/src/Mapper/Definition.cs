/*
 * Declares a contract for mapping objects to and from column values through table names and key
 * dictionaries, plus flag enums that control fields, conversion and direction.
 */
using System;
using System.Collections.Generic;

namespace de.BrileTia.Core.Mapper {
    [Flags]
    public enum FieldFlags {
        /// <summary>
        /// None is 1 &lt;&lt; 0, not zero, so it combines like any other flag: None | PrimaryKey is
        /// 3.
        /// </summary>
        None = 1 << 0,
        PrimaryKey = 1 << 1,
        SetStringToNullIfEmpty = 1 << 2,
        IgnoreCaseOnFieldSearch = 1 << 3,
    }
    public interface IMappable {
        Dictionary<string, object> GetPrimaryValues();
        Dictionary<string, object> GetPrimaryValues(MapConversionFlags flags);
        string GetTableName();
        Dictionary<string, object> GetValues(bool includePrimaryKeys = false);
        Dictionary<string, object> GetValues(MapConversionFlags flags, bool includePrimaryKeys = false);
        void Map(ColumnValueSource source);
        void Map(ColumnValueSource source, MapConversionFlags flags);
    }
    [Flags]
    public enum MapConversionFlags {
        None = 1 << 0,
        UTCDateTime = 1 << 1,
        IgnoreDirection = 1 << 2,
    }
    [Flags]
    public enum MapDirection {
        /// <summary>
        /// Auto is -1 with all bits set, so HasFlag(ToObject) or HasFlag(FromObject) on it returns
        /// true.
        /// </summary>
        Auto = -1,
        None = 0,
        ToObject = 1,
        FromObject = 1 << 1,
        Both = MapDirection.ToObject | MapDirection.FromObject
    }
}
