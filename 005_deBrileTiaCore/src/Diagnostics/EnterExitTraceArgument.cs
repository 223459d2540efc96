/*
 * Wraps a typed trace argument and reports the static type P, not the runtime type. A null value
 * prints as the full type name in parentheses followed by null, and strings are limited through
 * ClampStringLength with 100.
 */
using de.BrileTia.Core.Interfaces;
using System;

namespace de.BrileTia.Core.Diagnostics
{
    internal class EnterExitTraceArgument<P> : IEnterExitTraceArgument, IValueReadOnly
    {
        public EnterExitTraceArgument(P value)
        { Value = value; }

        public Type Type => typeof(P);

        public P Value { get; }

        object IValueReadOnly.Value => Value;

        public override string ToString()
        {
            if (Value == null)
                return "(" + Type.FullName + ")null";
            if (Type == typeof(string))
                return ((string)(object)Value).ClampStringLength(100);
            return Value.ToString();
        }
    }
}
