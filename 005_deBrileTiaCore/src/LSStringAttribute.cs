/*
 * Base for attributes that carry one string: subclasses supply String, and the static helpers find
 * the attribute on a member and return that string or null.
 */
using System.Reflection;

namespace de.BrileTia.Core
{
    public abstract class LSStringAttribute : LSAttribute
    {
        protected abstract string String { get; }

        public static string GetStringValue<A>(MemberInfo memberInfo, bool throwIfAttributeNotFound) where A : LSStringAttribute
        {
            // The flag maps to ErrorHandling.Throw or ErrorHandling.Null, so when not throwing a
            // missing attribute yields null.
            var attribute = LSAttribute.Get<A>(memberInfo, throwIfAttributeNotFound ? ErrorHandling.Throw : ErrorHandling.Null);

            return attribute?.String;
        }

        public static string GetStringValue<A>(MemberInfo memberInfo) where A : LSStringAttribute
        {
            return GetStringValue<A>(memberInfo, System.Diagnostics.Debugger.IsAttached);
        }

        public static implicit operator string(LSStringAttribute attribute)
        {
            return attribute?.String;
        }

        public override string ToString()
        {
            return String;
        }
    }
}
