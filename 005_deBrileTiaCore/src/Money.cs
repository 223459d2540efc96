/*
 * Represents a currency amount as a whole number of cents held in a long, so 12.34 is stored as
 * 1234. Decimal, double and float inputs count as currency units and are rounded to cents by the
 * decimal constructor, while the integral constructors and casts take and give raw cents.
 * Arithmetic with another Money or an integer factor works on the cent count. Fractional factors
 * and all divisions go through decimal or double and so through the rounding constructor.
 * IConvertible calls are routed to MoneyConverter, which is also bound as the struct's
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace de.BrileTia.Core
{
    [TypeConverter(typeof(MoneyConverter))]
    public readonly struct Money : IComparable, IComparable<Money>, IEquatable<Money>, IConvertible, IFormattable
    {
        /// <summary>
        /// Amount in cents; every operator, comparison, equality check and hash works on this
        /// number alone.
        /// </summary>
        private readonly long value;

        /// <summary>
        /// Integral constructors take the value as cents, not units: new Money(5) is 0.05, whereas
        /// new Money(5m) is 5.00.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Money(int val)
        {
            this.value = val;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Money(uint val)
        {
            this.value = val;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Money(long val)
        {
            this.value = val;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Money(ulong val)
        {
            this.value = (long)val;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Money(byte val)
        {
            this.value = val;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Money(sbyte val)
        {
            this.value = val;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Money(short val)
        {
            this.value = val;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Money(ushort val)
        {
            this.value = val;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Money(char val)
        {
            this.value = val;
        }

        /// <summary>
        /// Float and double are converted to decimal first and then rounded exactly like decimal
        /// input.
        /// </summary>
        [SuppressMessage("ReSharper", "IntroduceOptionalParameters.Global")]
        public Money(float val) : this((decimal)val)
        {
        }

        [SuppressMessage("ReSharper", "IntroduceOptionalParameters.Global")]
        public Money(double val) : this((decimal)val)
        {
        }

        /// <summary>
        /// Rounds to cents half away from zero, looking only at the third decimal digit. 12.345
        /// becomes 12345 thousandths, the last digit 5 sets roundUp, 12345 / 10 = 1234 and the
        /// increment gives 1235, i.e. 12.35. -12.345 gives -12345, the remainder -5 sets roundDown
        /// and the result is -1235. Digits beyond the third are dropped by the cast, so 12.3449
        /// gives 1234.
        /// </summary>
        public Money(decimal val)
        {
            // The cast truncates toward zero and throws OverflowException when the product lies
            // outside the long range.
            long i = (long)(val * 1000);
            // The C# remainder keeps the sign of the dividend, so positive amounts are checked
            // against 5 and negative ones against -5.
            bool roundUp = i % 10 >= 5;
            bool roundDown = i % 10 <= -5;
            i /= 10;
            if (roundUp)
            {
                i++;
            }

            if (roundDown)
            {
                i--;
            }

            this.value = i;
        }

        /// <summary>
        /// Combines whole units and cents as integer * 100 + fraction, so (12, 34) stores 1234.
        /// </summary>
        public Money(long integer, byte fraction)
        {
            this.value = integer * 100 + fraction;
        }

        /// <summary>
        /// Integer truncates toward zero and Fraction is the size of the remainder, so 1234 cents
        /// gives Integer 12 and Fraction 34.
        /// </summary>
        public byte Fraction { get { return (byte)Math.Abs(value % 100); } }

        public long Integer { get { return value / 100; } }

        public long TotalFraction => this.value;

        /// <summary>
        /// Integral casts return the raw cent count, so (int)(Money)12.34m gives 1234; the float
        /// cast divides by 100 and gives units.
        /// </summary>
        public static explicit operator byte(Money m) => (byte)m.value;

        public static explicit operator char(Money m) => (char)m.value;

        public static explicit operator float(Money m) => m.value / 100f;

        public static explicit operator int(Money m) => (int)m.value;

        public static explicit operator long(Money m) => m.value;

        public static explicit operator Money(ulong val)
        {
            return new Money(val);
        }

        public static explicit operator Money(int val)
        {
            return new Money(val);
        }

        public static explicit operator Money(char val)
        {
            return new Money(val);
        }

        public static explicit operator Money(uint val)
        {
            return new Money(val);
        }

        public static explicit operator Money(long val)
        {
            return new Money(val);
        }


        public static explicit operator Money(byte val)
        {
            return new Money(val);
        }

        public static explicit operator Money(sbyte val)
        {
            return new Money(val);
        }

        public static explicit operator Money(ushort val)
        {
            return new Money(val);
        }

        public static explicit operator Money(short val)
        {
            return new Money(val);
        }

        public static explicit operator Money(float val)
        {
            return new Money(val);
        }

        public static explicit operator sbyte(Money m) => (sbyte)m.value;
        public static explicit operator short(Money m) => (short)m.value;
        public static explicit operator uint(Money m) => (uint)m.value;
        public static explicit operator ulong(Money m) => (ulong)m.value;
        public static explicit operator ushort(Money m) => (ushort)m.value;

        /// <summary>
        /// The conversions to and from decimal and double are implicit, so a Money mixes freely
        /// with them in expressions; values come back as units, e.g. 1234 cents becomes 12.34m.
        /// </summary>
        public static implicit operator decimal(Money m) => (decimal)m.value / 100;

        public static implicit operator double(Money m) => m.value / 100d;

        public static implicit operator Money(double val)
        {
            return new Money(val);
        }

        public static implicit operator Money(decimal val)
        {
            return new Money(val);
        }

        /// <summary>
        /// Negation, addition and subtraction work directly on cents, so no rounding takes place.
        /// </summary>
        public static Money operator -(Money a)
        {
            return new Money(-a.value);
        }

        public static Money operator -(Money a, Money b)
        {
            return new Money(a.value - b.value);
        }

        public static bool operator !=(Money a, Money b)
        {
            return !(a.value == b.value);
        }

        public static Money operator *(Money a, double b)
        {
            return new Money((double)(double)a * b);
        }

        /// <summary>
        /// Decimal factors multiply the unit amount and round once: 0.10 * 0.125 = 0.0125, whose
        /// third decimal digit 2 rounds down, giving 0.01.
        /// </summary>
        public static Money operator *(Money a, decimal b)
        {
            return new Money((decimal)a * b);
        }

        /// <summary>
        /// Integer factors multiply the cent count exactly, with no rounding step.
        /// </summary>
        public static Money operator *(Money a, long b)
        {
            return new Money(a.value * b);
        }

        public static Money operator *(Money a, int b)
        {
            return new Money(a.value * b);
        }

        /// <summary>
        /// The reversed-operand forms forward to the Money-first operators, so both orders give the
        /// same result.
        /// </summary>
        public static Money operator *(int a, Money b)
        {
            return b * a;
        }

        public static Money operator *(long a, Money b)
        {
            return b * a;
        }

        public static Money operator *(double a, Money b)
        {
            return b * a;
        }

        public static Money operator *(decimal a, Money b)
        {
            return b * a;
        }

        public static Money operator /(Money a, double b)
        {
            return new Money((double)(double)a / b);
        }

        public static Money operator /(Money a, decimal b)
        {
            return new Money((decimal)a / b);
        }

        /// <summary>
        /// Integer divisors also go through decimal units so the quotient is rounded: 10.00 / 3 =
        /// 3.333 rounds to 3.33, and 0.05 / 2 = 0.025 rounds to 0.03. A zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public static Money operator /(Money a, int b)
        {
            return new Money((decimal)a / (decimal)b);
        }

        public static Money operator /(Money a, long b)
        {
            return new Money((decimal)a / (decimal)b);
        }

        public static Money operator +(Money a)
        {
            return new Money(a.value);
        }

        public static Money operator +(Money a, Money b)
        {
            return new Money(a.value + b.value);
        }

        public static bool operator <(Money a, Money b)
        {
            return a.value < b.value;
        }

        public static bool operator <=(Money a, Money b)
        {
            return a.value <= b.value;
        }

        public static bool operator ==(Money a, Money b)
        {
            return a.value == b.value;
        }

        public static bool operator >(Money a, Money b)
        {
            return a.value > b.value;
        }

        public static bool operator >=(Money a, Money b)
        {
            return a.value >= b.value;
        }

        /// <summary>
        /// Parsing reads a unit amount through decimal and rounds it to cents; overloads without a
        /// provider use the current culture.
        /// </summary>
        public static Money Parse(string s)
        {
            return (Money)decimal.Parse(s);
        }

        public static Money Parse(string s, IFormatProvider provider)
        {
            return (Money)decimal.Parse(s, provider);
        }

        public static Money Parse(string s, NumberStyles style)
        {
            return (Money)decimal.Parse(s, style);
        }

        public static bool TryParse(string s, out Money result)
        {
            if (decimal.TryParse(s, out decimal decimalResult))
            {
                result = (Money)decimalResult;
                return true;
            }

            // On failure result is the zero amount.
            result = new Money();
            return false;
        }

        public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Money result)
        {
            if (decimal.TryParse(s, style, provider, out decimal decimalResult))
            {
                result = (Money)decimalResult;
                return true;
            }

            result = new Money();
            return false;
        }

        /// <summary>
        /// Reverses a cash discount of skonto percent: 97.00 with skonto 3 gives 9700 / 97 =
        /// 100.00. A skonto of 100 divides by zero and throws DivideByZeroException.
        /// </summary>
        public Money AddSkonto(double skonto)
        {
            return (Money)((decimal)this * 100 / (100 - (decimal)skonto));
        }

        /// <summary>
        /// Removes VAT of vatRate percent by dividing by 1 + rate / 100: 119.00 at 19 becomes 119 /
        /// 1.19 = 100.00.
        /// </summary>
        public Money BruttoToNetto(double vatRate)
        {
            return this / (1 + (decimal)vatRate / 100);
        }

        public int CompareTo(object obj)
        {
            // Null sorts before every Money; any other non-Money argument throws
            // ArgumentException.
            if (obj is null)
            {
                return 1;
            }

            if (obj is Money)
            {
                var m = (Money)obj;
                return CompareTo(m);
            }

            throw new ArgumentException(string.Format("Parameter {0} must be of type {1}!", nameof(obj), typeof(Money)), nameof(obj));
        }

        public int CompareTo(Money other)
        {
            return this.value.CompareTo(other.value);
        }

        public override bool Equals(object obj)
        {
            if (obj is Money)
            {
                var m = (Money)obj;
                return Equals(m);
            }
            else
            {
                return false;
            }
        }

        public bool Equals(Money other)
        {
            return this.value.Equals(other.value);
        }

        public override int GetHashCode()
        {
            return this.value.GetHashCode();
        }

        /// <summary>
        /// Adds VAT by multiplying with 1 + rate / 100 and rounding: 9.99 at 19 gives 11.8881,
        /// whose third decimal digit 8 rounds up to 11.89.
        /// </summary>
        public Money NettoToBrutto(double vatRate)
        {
            return this * (1 + (decimal)vatRate / 100);
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        public string ToString(string format)
        {
            return ToString(format, null);
        }

        public string ToString(IFormatProvider provider)
        {
            return ToString(null, provider);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // An empty format falls back to F, which prints the culture's default number of
            // decimal digits, e.g. 12.50 for 1250 cents in a culture with two.
            if (string.IsNullOrEmpty(format))
            {
                format = "F";
            }

            return ((decimal)this).ToString(format, formatProvider);
        }

        /// <summary>
        /// Reports Object rather than a primitive code, so MoneyConverter.ConvertFrom, which
        /// switches on the type code, does not accept a Money.
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// MoneyConverter.ConvertTo has no branch for bool or DateTime, so these two conversions
        /// throw InvalidCastException.
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<bool>(this, provider);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<byte>(this, provider);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<char>(this, provider);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<DateTime>(this, provider);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<decimal>(this, provider);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<double>(this, provider);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<short>(this, provider);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<int>(this, provider);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<long>(this, provider);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<sbyte>(this, provider);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<float>(this, provider);
        }

        /// <summary>
        /// Formats with F and the provider if it is a CultureInfo, otherwise with the current
        /// culture.
        /// </summary>
        string IConvertible.ToString(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<string>(this, provider);
        }

        /// <summary>
        /// Only the types in MoneyConverter.ValidConvertFromAndToTypes succeed; any other
        /// conversionType throws InvalidCastException.
        /// </summary>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo(null, provider as CultureInfo, this, conversionType);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<ushort>(this, provider);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<uint>(this, provider);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return MoneyConverter.Instance.ConvertTo<ulong>(this, provider);
        }
    }
}
