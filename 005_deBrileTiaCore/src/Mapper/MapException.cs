/*
 * Exception wrapping a failure while writing a value into a property; it keeps the inner
 * exception, property, value and target, and its message names the target type, or NULL without a
 * target, and the property.
 */
using System;
using System.Reflection;

namespace de.BrileTia.Core.Mapper
{
    public class MapException : LSException
    {
        public MapException(Exception innerException, PropertyInfo targetProperty, object value, object targetObj)
            : base(innerException)
        {
            TargetProperty = targetProperty;
            Value = value;
            TargetObject = targetObj;
        }

        public object TargetObject { get; private set; }

        public PropertyInfo TargetProperty { get; private set; }

        public object Value { get; private set; }

        protected override string GetMessage()
        {
            return $"Can not map Property to {TargetObject?.GetType().Name ?? "NULL"}.{TargetProperty?.Name}";
        }
    }
}
