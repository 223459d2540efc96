/*
 * Reads WPF's internal storage for dependency properties through reflection, so callers can see
 * what a property holds before it is resolved, and in particular recover the key behind a
 * DynamicResource reference. Calls chain downward: GetDynamicResourceKey uses
 * GetModifiedValueBaseValue, which uses GetEffectiveValueEntry, which uses GetValueEntry to invoke
 * DependencyObject's private LookupEntry and GetValueEntry. Each reflected member is looked up on
 * first use and cached in a static field.
 */
using System;
using System.Windows;
using System.Reflection;

namespace de.BrileTia.UI
{
    /// <summary>
    /// This class contains .NET internal extensions for WPF DependencyObject.
    /// </summary>
    public static class DependencyObjectInternalsExtensions
    {
        /// <summary>
        /// Flags passed as an int to the private GetValueEntry method. That method receives their
        /// numeric values, so the values must stay as they are.
        /// </summary>
        public enum RequestFlags
        {
            FullyResolved = 0x0,
            AnimationBaseValue = 0x1,
            CoercionBaseValue = 0x2,
            DeferredReferences = 0x4,
            SkipDefault = 0x8,
            RawEntry = 0x10,
        }

        /// <summary>
        /// Cached MethodInfo for the private DependencyObject.GetValueEntry. It is looked up again
        /// on each access while it is still null.
        /// </summary>
        private static MethodInfo _DependencyObjectGetValueEntry;

        private static MethodInfo DependencyObjectGetValueEntry
        {
            get
            {
                if (_DependencyObjectGetValueEntry is null)
                {
                    _DependencyObjectGetValueEntry = typeof(DependencyObject).GetMethod(
                        "GetValueEntry",
                        BindingFlags.NonPublic |
                        BindingFlags.Instance);
                }
                return _DependencyObjectGetValueEntry;
            }
        }

        /// <summary>
        /// Cached MethodInfo for the private DependencyObject.LookupEntry, used to find the storage
        /// slot for a property.
        /// </summary>
        private static MethodInfo _DependencyObjectLookupEntry;

        private static MethodInfo DependencyObjectLookupEntry
        {
            get
            {
                if (_DependencyObjectLookupEntry is null)
                {
                    _DependencyObjectLookupEntry = typeof(DependencyObject).GetMethod(
                        "LookupEntry",
                        BindingFlags.NonPublic |
                        BindingFlags.Instance);
                }
                return _DependencyObjectLookupEntry;
            }
        }

        /// <summary>
        /// Cached PropertyInfo for the internal EffectiveValueEntry.Value, which
        /// GetEffectiveValueEntry reads.
        /// </summary>
        private static PropertyInfo _EffectiveValueEntryValuePropertyInfo;

        private static PropertyInfo EffectiveValueEntryValuePropertyInfo
        {
            get
            {
                if (_EffectiveValueEntryValuePropertyInfo is null)
                {
                    // Because throwOnError is true, GetType raises a TypeLoadException if the
                    // internal type is not present.
                    _EffectiveValueEntryValuePropertyInfo = typeof(DependencyObject).Assembly.GetType(
                        "System.Windows.EffectiveValueEntry",
                        true).GetProperty(
                        "Value",
                        BindingFlags.NonPublic |
                        BindingFlags.Instance);
                }
                return _EffectiveValueEntryValuePropertyInfo;
            }
        }

        private static PropertyInfo _ModifiedValueBaseValuePropertyInfo;

        private static PropertyInfo ModifiedValueBaseValuePropertyInfo
        {
            get
            {
                if (_ModifiedValueBaseValuePropertyInfo is null)
                {
                    _ModifiedValueBaseValuePropertyInfo = ModifiedValueType.GetProperty(
                        "BaseValue",
                        BindingFlags.NonPublic |
                        BindingFlags.Instance);
                }
                return _ModifiedValueBaseValuePropertyInfo;
            }
        }

        private static Type _ModifiedValueType;

        private static Type ModifiedValueType
        {
            get
            {
                if (_ModifiedValueType is null)
                {
                    // ModifiedValue is the internal wrapper type whose BaseValue
                    // GetModifiedValueBaseValue reads.
                    _ModifiedValueType = typeof(DependencyObject).Assembly.GetType("System.Windows.ModifiedValue");
                }
                return _ModifiedValueType;
            }
        }

        /// <summary>
        /// Private _resourceKey field of ResourceReferenceExpression, which holds the key that
        /// GetDynamicResourceKey returns.
        /// </summary>
        private static FieldInfo _ResourceReferenceExpression_resourceKeyField;

        private static FieldInfo ResourceReferenceExpression_resourceKeyField
        {
            get
            {
                if (_ResourceReferenceExpression_resourceKeyField is null)
                {
                    _ResourceReferenceExpression_resourceKeyField = ResourceReferenceExpressionType.GetField(
                        "_resourceKey",
                        BindingFlags.NonPublic |
                        BindingFlags.Instance);
                }

                return _ResourceReferenceExpression_resourceKeyField;
            }
        }

        private static Type _ResourceReferenceExpressionType;

        private static Type ResourceReferenceExpressionType
        {
            get
            {
                if (_ResourceReferenceExpressionType is null)
                {
                    // Looked up in the assembly that defines Application, not in
                    // DependencyObject's assembly.
                    _ResourceReferenceExpressionType = typeof(Application).Assembly.GetType(
                        "System.Windows.ResourceReferenceExpression",
                        true);
                }
                return _ResourceReferenceExpressionType;
            }
        }

        /// <summary>
        /// Returns the resource key only when the raw base value is a ResourceReferenceExpression,
        /// the expression stored for a DynamicResource reference. A plain local value, another kind
        /// of expression or an unset property gives null.
        /// </summary>
        public static object GetDynamicResourceKey(this DependencyObject obj, DependencyProperty property)
        {
            object baseValue = GetModifiedValueBaseValue(obj, property, RequestFlags.RawEntry);
            if (baseValue is null)
            {
                return null;
            }
            if (ResourceReferenceExpressionType.IsAssignableFrom(baseValue.GetType()))
            {
                return ResourceReferenceExpression_resourceKeyField.GetValue(baseValue);
            }
            return null;
        }

        /// <summary>
        /// Returns the boxed entry's Value through its non-public getter, or null when no entry
        /// comes back.
        /// </summary>
        public static object GetEffectiveValueEntry(this DependencyObject obj, DependencyProperty prop, RequestFlags request)
        {
            object entry = obj.GetValueEntry(prop, request);
            if (entry is null)
            {
                return null;
            }
            return EffectiveValueEntryValuePropertyInfo.GetGetMethod(true).Invoke(entry, new object[0]);
        }

        /// <summary>
        /// Yields BaseValue only when the entry's Value is a ModifiedValue. A value stored directly
        /// yields null, not the value itself.
        /// </summary>
        public static object GetModifiedValueBaseValue(this DependencyObject obj, DependencyProperty prop, RequestFlags request)
        {
            object entry = obj.GetEffectiveValueEntry(prop, request);
            if (entry is null)
            {
                return null;
            }
            if (ModifiedValueType.IsAssignableFrom(entry.GetType()))
            {
                return ModifiedValueBaseValuePropertyInfo.GetGetMethod(true).Invoke(entry, new object[0]);
            }
            return null;
        }

        /// <summary>
        /// LookupEntry finds the slot for the property's GlobalIndex. That result, the property, a
        /// null third argument and the flags are then passed to the private GetValueEntry.
        /// </summary>
        public static object GetValueEntry(this DependencyObject obj, DependencyProperty prop, RequestFlags request)
        {
            object entry = DependencyObjectLookupEntry.Invoke(obj, new object[] { prop.GlobalIndex });
            return DependencyObjectGetValueEntry.Invoke(obj, new object[] { entry, prop, null, (int)request });
        }
    }
}
