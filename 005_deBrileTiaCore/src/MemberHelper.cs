using System.Reflection;

namespace de.BrileTia.Core
{
    /// <summary>
    /// Helpers for describing reflection members.
    /// </summary>
    public static class MemberHelper
    {
        /// <summary>
        /// Returns e.g. "Property Namespace.Type.Name" or "TypeInfo Namespace.Type".
        /// </summary>
        public static string GetMemberTypeAndFullNameAsString(MemberInfo memberInfo)
        {
            if (memberInfo is System.Type type)
                return memberInfo.MemberType + " " + type.FullName;
            return memberInfo.MemberType + " " + memberInfo.DeclaringType?.FullName + "." + memberInfo.Name;
        }
    }
}
