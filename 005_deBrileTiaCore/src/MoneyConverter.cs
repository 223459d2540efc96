/*
 * Converts Money to and from the primitive numeric types and string for the TypeConverter system
 * and for Money's IConvertible members. CanConvertFrom and CanConvertTo only test membership in
 * ValidConvertFromAndToTypes. ConvertFrom dispatches on the source's TypeCode and ConvertTo on the
 * exact destination type. Integral types are read and written as cents; float, double, decimal and
 * string are read and written as currency units.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace de.BrileTia.Core
{
    public sealed class MoneyConverter : LSTypeConverterBase
    {
        /// <summary>
        /// Shared instance used by Money's IConvertible members; the class keeps no per-instance
        /// state.
        /// </summary>
        public static readonly MoneyConverter Instance = new MoneyConverter();
        /// <summary>
        /// Money itself is not in this list, so CanConvertFrom and CanConvertTo report false for
        /// it.
        /// </summary>
        public static readonly Type[] ValidConvertFromAndToTypes = new[]
{
    typeof(byte),
    typeof(sbyte),
    typeof(char),

    typeof(short),
    typeof(ushort),
    typeof(int),
    typeof(uint),
    typeof(long),
    typeof(ulong),

    typeof(float),
    typeof(double),
    typeof(decimal),

    typeof(string),
};

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return CanConvert(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return CanConvert(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value or one that is not IConvertible skips the switch and throws
            // InvalidCastException, as do the Boolean, DateTime and Object type codes, the last of
            // which covers a Money.
            if (value is IConvertible asConvertible)
            {
                switch (asConvertible.GetTypeCode())
                {
                    case TypeCode.Byte:
                        // Each cast unboxes the value, so an IConvertible whose type code does not
                        // match its actual type throws InvalidCastException here.
                        return new Money((byte)value);
                    case TypeCode.SByte:
                        return new Money((sbyte)value);
                    case TypeCode.Char:
                        return new Money((char)value);

                    // Integral sources become cents and fractional ones units: 5 gives 0.05, while
                    // 5.0 and 5m give 5.00.
                    case TypeCode.Int16:
                        return new Money((short)value);
                    case TypeCode.UInt16:
                        return new Money((ushort)value);
                    case TypeCode.Int32:
                        return new Money((int)value);
                    case TypeCode.UInt32:
                        return new Money((uint)value);
                    case TypeCode.Int64:
                        return new Money((long)value);
                    case TypeCode.UInt64:
                        return new Money((ulong)value);

                    case TypeCode.Single:
                        return new Money((float)value);
                    case TypeCode.Double:
                        return new Money((double)value);
                    case TypeCode.Decimal:
                        return new Money((decimal)value);

                    case TypeCode.String:
                        // Strings are parsed as a unit amount in the given culture; a null culture
                        // goes through Money.Parse, which uses the current culture.
                        return culture == null ? Money.Parse((string)value) : new Money(decimal.Parse((string)value, culture));
                }
            }

            throw new InvalidCastException();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a boxed Money is accepted; null throws ArgumentNullException and any other type
            // throws ArgumentException.
            if (value is null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            Money moneyValue;
            if (value is Money)
            {
                moneyValue = (Money)value;
            }
            else
            {
                throw new ArgumentException(string.Format("{0} is not of type {1}! Actual: {2}", nameof(value), typeof(Money), value.GetType()), nameof(value));
            }

            // Destination types are compared exactly, so a nullable type or a base type such as
            // object finds no branch and reaches InvalidCastException.
            if (destinationType == typeof(byte))
            {
                // The integral branches return the raw cent count through Money's explicit casts.
                return (byte)moneyValue;
            }

            if (destinationType == typeof(sbyte))
            {
                return (sbyte)moneyValue;
            }

            if (destinationType == typeof(char))
            {
                return (char)moneyValue;
            }

            if (destinationType == typeof(short))
            {
                return (short)moneyValue;
            }

            if (destinationType == typeof(ushort))
            {
                return (ushort)moneyValue;
            }

            if (destinationType == typeof(int))
            {
                return (int)moneyValue;
            }

            if (destinationType == typeof(uint))
            {
                return (uint)moneyValue;
            }

            if (destinationType == typeof(long))
            {
                return (long)moneyValue;
            }

            if (destinationType == typeof(ulong))
            {
                return (ulong)moneyValue;
            }

            if (destinationType == typeof(float))
            {
                return (float)moneyValue;
            }

            if (destinationType == typeof(double))
            {
                return (double)moneyValue;
            }

            if (destinationType == typeof(decimal))
            {
                return (decimal)moneyValue;
            }

            if (destinationType == typeof(string))
            {
                // Formats with F and the culture; a null culture means the current culture.
                return moneyValue.ToString(culture);
            }

            throw new InvalidCastException();
        }

        private static bool CanConvert(ITypeDescriptorContext context, Type type)
        {
            // Linear scan over the thirteen entries; context is not used.
            for (int i = 0; i < ValidConvertFromAndToTypes.Length; ++i)
            {
                if (ValidConvertFromAndToTypes[i] == type)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
