/*
 * Overrides the table name of a mappable class, which otherwise is the class name; the
 * parameterless form sets it to null, and TypeMap.Create takes the value as given.
 */
using System;

namespace de.BrileTia.Core.Mapper
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TableNameAttribute : LSAttribute, ITableName
    {
        public TableNameAttribute()
        {
            TableName = null;
        }

        public TableNameAttribute(string tableName)
        {
            TableName = tableName;
        }

        #region ITableName Members

        public string TableName { get; }

        #endregion
    }
}
