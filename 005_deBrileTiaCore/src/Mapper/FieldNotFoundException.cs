/*
 * Exception for a field name that does not exist on a given type; it keeps the name and type and
 * builds its message from both.
 */
using System;

namespace de.BrileTia.Core.Mapper
{
    public class FieldNotFoundException : LSException
    {
        public FieldNotFoundException(string fieldName, Type type)
        {
            FieldName = fieldName;
            Type = type;
        }
        public string FieldName { get; }

        public Type Type { get; }

        protected override string GetMessage()
        {
            return $"Property {FieldName} not found on object of type {Type}";
        }
    }
}
