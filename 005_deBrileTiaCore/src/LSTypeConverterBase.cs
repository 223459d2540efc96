/*
 * Adds typed ConvertTo helpers to TypeConverter that cast the object result of the standard
 * ConvertTo to T.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace de.BrileTia.Core
{
    public abstract class LSTypeConverterBase : TypeConverter
    {
        public T ConvertTo<T>(object value)
        {
            return this.ConvertTo<T>(null, null, value);
        }

        public T ConvertTo<T>(object value, IFormatProvider provider)
        {
            // A provider that is not a CultureInfo, such as a NumberFormatInfo, becomes a null
            // culture.
            return this.ConvertTo<T>(null, provider as CultureInfo, value);
        }

        public virtual T ConvertTo<T>(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return (T)this.ConvertTo(context, culture, value, typeof(T));
        }
    }

}
