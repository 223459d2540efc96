using System;

namespace de.BrileTia.Core
{
    /// <summary>
    /// Thrown when a value can't be converted to the target type.
    /// </summary>
    public class ChangeTypeException : LSException
    {
        public ChangeTypeException(object value, Type targetType, Exception innerException) : base(innerException)
        {
            Value = value;
            TargetType = targetType;
        }

        public object Value { get; }

        public Type TargetType { get; }

        protected override string GetMessage()
        {
            return "Can't convert " + (Value == null ? "null" : "'" + Value + "' (" + Value.GetType().FullName + ")") + " to " + TargetType?.FullName + ".";
        }
    }
}
