/*
 * Attaches a display name to any member and reads it back through LSStringAttribute.
 */
using System;
using System.Reflection;

namespace de.BrileTia.Core
{
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public class LSNameAttribute : LSStringAttribute, IName
    {
        public LSNameAttribute(string name)
        {
            Name = name;
        }

        protected LSNameAttribute()
        {
        }

        public virtual string Name { get; private set; }

        protected override string String { get { return Name; } }

        public static string GetName(MemberInfo memberInfo, bool throwIfAttributeNotFound)
        {
            // Unlike GetDescription there is no fallback: a missing attribute gives null unless
            // throwing is requested.
            return GetStringValue<LSNameAttribute>(memberInfo, throwIfAttributeNotFound);
        }

        public static string GetName(MemberInfo memberInfo)
        {
            // A missing attribute throws only while a debugger is attached.
            return GetStringValue<LSNameAttribute>(memberInfo);
        }
    }
}
