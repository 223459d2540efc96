/*
 * Attaches a description text to any member and reads it back, falling back to the member's own
 * name.
 */
using System.Diagnostics;
using System.Reflection;

namespace de.BrileTia.Core
{
    [System.AttributeUsage(System.AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public class LSDescriptionAttribute : LSStringAttribute, IDescription
    {
        public LSDescriptionAttribute(string description)
        {
            Description = description;
        }

        protected LSDescriptionAttribute()
        {
        }

        public virtual string Description { get; private set; }

        protected override string String { get { return Description; } }

        public static string GetDescription(MemberInfo memberInfo, bool throwIfAttributeNotFound)
        {
            var description = GetStringValue<LSDescriptionAttribute>(memberInfo, throwIfAttributeNotFound);
            // Null means either a missing attribute without throwing or an attribute whose
            // Description is null; both give the member name.
            if (description == null)
            {
                return memberInfo.Name;
            }

            return description;
        }

        public static string GetDescription(MemberInfo memberInfo)
        {
            // A missing attribute throws only while a debugger is attached.
            return GetDescription(memberInfo, Debugger.IsAttached);
        }
    }
}
