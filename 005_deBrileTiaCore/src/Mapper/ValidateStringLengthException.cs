/*
 * Exception raised by ValidateStringLengths for a string longer than its field allows; the allowed
 * length comes from the field's MaxStringLength, the actual length from the string, and both
 * appear in the message with the column and property names.
 */
namespace de.BrileTia.Core.Mapper
{
    public class ValidateStringLengthException : LSException
    {
        public ValidateStringLengthException(FieldInfo item, string s)
        {
            Field = item;
            String = s;
        }

        public int ActualLength => String.Length;

        public int AllowedLength => Field.MaxStringLength;

        public FieldInfo Field { get; }

        public string String { get; }

        protected override string GetMessage()
        {
            return string.Format("String on field {0} (Property {1}) is to long! Allowed length {2} but string is {3}",
                Field.Name, Field.Property.Name, AllowedLength, ActualLength);
        }
    }
}
