/*
 * Looks up an LSAttribute-derived attribute on a member or type and decides what a miss means. All
 * public overloads funnel into the private Get, which returns the attribute, throws
 * InvalidOperationException when asked to, or otherwise traces a warning and returns null.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using de.BrileTia.Core.Diagnostics;

namespace de.BrileTia.Core
{
    public abstract class LSAttribute : Attribute
    {
        public static A Get<A>(MemberInfo member, ErrorHandling errorHandling = ErrorHandling.Null) where A : LSAttribute
        {
            return (A)Get(member, typeof(A), errorHandling);
        }

        public static LSAttribute Get(MemberInfo member, ErrorHandling errorHandling = ErrorHandling.Null)
        {
            // Asking for the base type LSAttribute matches every derived attribute, so for a member
            // carrying two of them, such as a name and a description, the first one found is returned.
            return Get(member, typeof(LSAttribute), errorHandling);
        }

        public static A GetFromType<T, A>(ErrorHandling errorHandling = ErrorHandling.Null) where A : LSAttribute
        {
            return (A)Get(typeof(T), typeof(A), errorHandling);
        }

        public static LSAttribute GetFromType<T>(ErrorHandling errorHandling = ErrorHandling.Null)
        {
            return Get(typeof(T), typeof(LSAttribute), errorHandling);
        }

        protected static string GetAttributeNotDefinedOnMemberErrorMessage(Type attributeType, MemberInfo memberInfo)
        {
            return string.Format(
                "Attribute of Type " + attributeType.FullName + " is not defined on " + MemberHelper.GetMemberTypeAndFullNameAsString(memberInfo) + "!");
        }

        private static LSAttribute Get(MemberInfo member, Type attributeType, ErrorHandling errorHandling)
        {
            var attributes = GetCustomAttributes(member, attributeType);
            var attribute = attributes.Length > 0 ? (LSAttribute)attributes[0] : null;
            if (attribute != null)
            {
                return attribute;
            }

            string errorMessage = GetAttributeNotDefinedOnMemberErrorMessage(attributeType, member);
            if (errorHandling == ErrorHandling.Throw)
            {
                throw new InvalidOperationException(errorMessage);
            }

            // Every ErrorHandling value other than Throw ends here, so callers must handle null.
            Trace.TraceWarning(errorMessage);
            return null;
        }
    }
}
