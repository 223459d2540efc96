/*
 * Marker attribute; FieldInfo adds the PrimaryKey flag to any mapped property that carries it.
 */
using System;

namespace de.BrileTia.Core.Mapper
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PrimaryKeyAttribute : LSAttribute
    {
    }
}
