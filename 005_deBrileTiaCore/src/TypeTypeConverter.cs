/*
 * Turns strings into Type objects. Inside XAML it resolves prefixed names through the parser's
 * type resolver, and elsewhere through Type.GetType; other source types go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;

namespace de.BrileTia.Core
{
    /// <summary>
    /// Converts a type name (in XAML e.g. "sys:Int32") to a <see cref="Type"/>.
    /// </summary>
    public class TypeTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string name))
                return base.ConvertFrom(context, culture, value);
            // Without a XAML resolver a prefix such as "sys:" can't be mapped, and throwOnError
            // true makes an unknown name throw instead of giving null.
            if (context?.GetService(typeof(IXamlTypeResolver)) is IXamlTypeResolver resolver)
                return resolver.Resolve(name);
            return Type.GetType(name, true);
        }
    }
}
