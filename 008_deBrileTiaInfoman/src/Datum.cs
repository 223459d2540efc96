/*
 * Packs a calendar date into one 16-bit value, with the day in the low 5 bits, the month in the
 * next 4 and the years since 1980 above them, so the struct is exactly two bytes wide for native
 * interop. Every way in clamps to the range between MinValue and MaxValue, whether it comes from
 * DateTime, from year, month and day, or from a raw number. The conversion to DateTime decodes the
 * same fields. Equality and the comparison operators work on the raw number, and binary
 * serialization stores only that number.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using de.BrileTia.Infoman.JSONSerializer;
using Newtonsoft.Json;

namespace de.BrileTia.Infoman
{
    /// <summary>
    /// Represents an Infoman-DB date.
    /// </summary>
    /// <remarks>
    /// This class is needed because DateTime will crash the native
    /// Infoman-DLLs.
    /// </remarks>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [JsonConverter(typeof(DatumToJson))]
    public struct Datum : IFormattable, ISerializable
    {
        /// <summary>
        /// Goes through the explicit DateTime conversion, so the time of day is dropped and a clock
        /// outside 1980 to 2043 is clamped to the nearest bound.
        /// </summary>
        public static Datum Now { get { return (Datum)DateTime.Now; } }
        /// <summary>
        /// Built with the three-part constructor because the Int16 constructor clamps against
        /// MaxValue and MinValue themselves. Packed: ((2043 - 1980) * 16 + 12) * 32 + 31 = 32671; a
        /// year offset of 64 would already pass 32767, the Int16 limit, which is why 2043 is the
        /// last year.
        /// </summary>
        public static readonly Datum MaxValue = new Datum((Int16)2043, 12, 31);
        /// <summary>
        /// Packs to (0 * 16 + 1) * 32 + 1 = 33, the smallest number ClampToValidDate lets through.
        /// </summary>
        public static readonly Datum MinValue = new Datum((Int16)1980, 1, 1);

        /// <summary>
        /// Per-field bounds applied in ToDatumShort before packing; the day fits in 5 bits and the
        /// month in 4.
        /// </summary>
        public const Int16 MaxDay = 31;
        public const Int16 MaxMonth = 12;
        public const Int16 MaxYear = 2043;
        public const Int16 MinDay = 1;
        public const Int16 MinMonth = 1;
        public const Int16 MinYear = 1980;

        /// <summary>
        /// The only state, the packed value, so the whole struct is this one Int16.
        /// </summary>
        private Int16 date;

        /// <summary>
        /// Converts a Datum to DateTime
        /// </summary>
        /// <param name="d">The datum to convert</param>
        public static implicit operator DateTime(Datum d)
        {
            // d is a by-value copy, so clamping and the divisions below change only the local
            // copy, never the caller's value.
            d.date = ClampToValidDate(d.date);
            // Unpacks from low to high: the remainder by 32 is the day, then the remainder by 16
            // is the month, and what is left is the year offset. Example: 20591 gives day 15 and
            // leaves 643, then month 3 and leaves 40, so the year is 2020.
            int day = d.date % 32;
            d.date /= 32;
            int month = d.date % 16;
            d.date /= 16;
            return new DateTime(d.date + 1980, month, day);
        }

        /// <summary>
        /// Converts a DateTime to Datum
        /// </summary>
        /// <param name="d">The DateTime to convert</param>
        public static explicit operator Datum(DateTime d)
        {
            // Only the date part of d is used, and year, month and day are each clamped on their
            // own before packing, so 1975-06-10 becomes 1980-06-10.
            return new Datum(ToDatumShort(d.Year, d.Month, d.Day));
        }

        public static Datum FromShortDatum(Int16 datum)
        {
            // Goes through the Int16 constructor, so an out-of-range number is clamped rather than
            // rejected.
            return new Datum(datum);
        }

        /// <summary>
        /// Converts a Int16 to Datum
        /// </summary>
        /// <param name="s">A valid datum</param>
        public static explicit operator Datum(Int16 s)
        {
            // Any Int16 below 33, including every negative number, becomes MinValue.
            return new Datum(ClampToValidDate(s));
        }

        /// <summary>
        /// Converts a Int32 to Datum
        /// </summary>
        /// <param name="i">A valid datum</param>
        public static explicit operator Datum(Int32 i)
        {
            // The full 32-bit value is clamped before narrowing, so 70000 becomes MaxValue (32671)
            // instead of wrapping in the Int16 cast.
            return new Datum(ClampToValidDate(i));
        }

        /// <summary>
        /// Converts a Int64 to Datum
        /// </summary>
        /// <param name="i">A valid datum</param>
        public static explicit operator Datum(Int64 i)
        {
            // As with Int32, a value beyond the Int16 range clamps to the nearest bound rather
            // than wrapping.
            return new Datum(ClampToValidDate(i));
        }

        /// <summary>
        /// Converts a Datum to its Int16 representation
        /// </summary>
        /// <param name="d">The datum to convert</param>
        public static explicit operator Int16(Datum d)
        {
            // Returns the packed number without decoding it; for 2020-03-15 that is 20591.
            return d.date;
        }

        /// <summary>
        /// Represents a Datum initialised with a Int16
        /// </summary>
        /// <param name="v">A valid datum</param>
        public Datum(Int16 v)
        {
            // Clamping keeps the raw number within 33 to 32671; the day and month fields inside it
            // are not checked separately.
            this.date = ClampToValidDate(v);
        }

        /// <summary>
        /// Represents a Datum initialised with a year, month and day
        /// </summary>
        /// <param name="year">A year between <see cref="MinYear"/> and <see cref="MaxYear"/></param>
        /// <param name="month">A month between 1 and 12</param>
        /// <param name="day">A day between 1 and 31</param>
        public Datum(Int16 year, Int16 month, Int16 day)
        {
            this.date = ToDatumShort(year, month, day);
        }

        /// <summary>
        /// The short representation of the date. (the first 5 bits are the day, the following 4 are the month and the remaining 7 are the year)
        /// </summary>
        /// <returns></returns>
        public Int16 ToShortDate()
        {
            return date;
        }

        /// <summary>
        /// A <see cref="System.String"/> that represents the date
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the date</returns>
        public override string ToString()
        {
            // Formats through DateTime, so the output follows the current culture and includes a
            // midnight time part.
            return ((DateTime)this).ToString();
        }

        /// <summary>
        /// A <see cref="System.String"/> that represents the date
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the date</returns>
        public string ToString(string format)
        {
            return ((DateTime)this).ToString(format);
        }

        /// <summary>
        /// A <see cref="System.String"/> that represents the date
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the date</returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return ((DateTime)this).ToString(format, formatProvider);
        }

        /// <summary>
        /// Determines whether this instance and another specified <see cref="Datum"/> object have the same date.
        /// </summary>
        /// <param name="obj">A <see cref="DateTime"/> or <see cref="Datum"/> object to compare to this instance.</param>
        /// <returns>true if this instance has the same date as value; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // A DateTime is packed first, so its time of day is ignored and a date outside the
            // range matches the bound it clamps to; DateTime 1970-01-01 equals MinValue.
            if (obj is DateTime)
                return this == (Datum)(DateTime)obj; // convert DateTime to datum for accurate comparison
            // Any other type, and null, gives false.
            return obj is Datum && this == (Datum)obj;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Determines whether the left <see cref="Datum"/> is smaller than the right <see cref="Datum"/>.
        /// </summary>
        /// <param name="l">The left <see cref="Datum"/>.</param>
        /// <param name="r">The right <see cref="Datum"/>.</param>
        /// <returns>true if the left <see cref="Datum"/> is smaller than the right <see cref="Datum"/></returns>
        public static bool operator <(Datum l, Datum r)
        {
            // The raw comparison matches calendar order because the year outranks the month and
            // the month outranks the day in the bit layout, and every clamped value is positive.
            return l.date < r.date;
        }

        /// <summary>
        /// Determines whether the left <see cref="Datum"/> is smaller than or equal to the right <see cref="Datum"/>.
        /// </summary>
        /// <param name="l">The left <see cref="Datum"/>.</param>
        /// <param name="r">The right <see cref="Datum"/>.</param>
        /// <returns>true if the left <see cref="Datum"/> is smaller than or equal to the right <see cref="Datum"/></returns>
        public static bool operator <=(Datum l, Datum r)
        {
            return l.date <= r.date;
        }

        /// <summary>
        /// Determines whether the left <see cref="Datum"/> is equal to the right <see cref="Datum"/>.
        /// </summary>
        /// <param name="l">The left <see cref="Datum"/>.</param>
        /// <param name="r">The right <see cref="Datum"/>.</param>
        /// <returns>true if the left <see cref="Datum"/> is equal to the right <see cref="Datum"/></returns>
        public static bool operator ==(Datum l, Datum r)
        {
            return l.date == r.date;
        }

        /// <summary>
        /// Determines whether the left <see cref="Datum"/> is not equal to the right <see cref="Datum"/>.
        /// </summary>
        /// <param name="l">The left <see cref="Datum"/>.</param>
        /// <param name="r">The right <see cref="Datum"/>.</param>
        /// <returns>true if the left <see cref="Datum"/> is not equal to the right <see cref="Datum"/></returns>
        public static bool operator !=(Datum l, Datum r)
        {
            return l.date != r.date;
        }

        /// <summary>
        /// Determines whether the left <see cref="Datum"/> is bigger than or equal to the right <see cref="Datum"/>.
        /// </summary>
        /// <param name="l">The left <see cref="Datum"/>.</param>
        /// <param name="r">The right <see cref="Datum"/>.</param>
        /// <returns>true if the left <see cref="Datum"/> is bigger than or equal to the right <see cref="Datum"/></returns>
        public static bool operator >=(Datum l, Datum r)
        {
            return l.date >= r.date;
        }

        /// <summary>
        /// Determines whether the left <see cref="Datum"/> is bigger than the right <see cref="Datum"/>.
        /// </summary>
        /// <param name="l">The left <see cref="Datum"/>.</param>
        /// <param name="r">The right <see cref="Datum"/>.</param>
        /// <returns>true if the left <see cref="Datum"/> is bigger than the right <see cref="Datum"/></returns>
        public static bool operator >(Datum l, Datum r)
        {
            return l.date > r.date;
        }

        /// <summary>
        /// Converts a <see cref="System.Int16"/> to a date
        /// </summary>
        /// <param name="d">The value to clamp to a valid date</param>
        /// <returns>A <see cref="System.Int16"/> that would be accepted by <see cref="ToDatumShort">ToDatumShort</see></returns>
        private static Int16 ClampToValidDate(long d)
        {
            // Only the packed number is clamped, to 33 to 32671; the parameter is a long so every
            // integer conversion can clamp before narrowing.
            if (d < MinValue.date)
                d = MinValue.date;
            else if (d > MaxValue.date)
                d = MaxValue.date;
            // After clamping, this cast can no longer overflow.
            return (Int16)d;
        }

        /// <summary>
        /// Converts three integer values into a <see cref="System.Int16"/> that can be used to create a Datum
        /// </summary>
        /// <param name="year">A year between 1980 and 2043</param>
        /// <param name="month">A month between 1 and 12</param>
        /// <param name="day">A day between 1 and 31</param>
        /// <returns></returns>
        private static Int16 ToDatumShort(Int32 year, Int32 month, Int32 day)
        {
            // Each field is clamped on its own, so an out-of-range year keeps its month and day;
            // the day is then also limited to the length of its month.
            if (year < MinYear)
                year = MinYear;
            else if (year > MaxYear)
                year = MaxYear;
            if (month < MinMonth)
                month = MinMonth;
            else if (month > MaxMonth)
                month = MaxMonth;
            if (day < MinDay)
                day = MinDay;
            else if (day > MaxDay)
                day = MaxDay;
            if (day > DateTime.DaysInMonth(year, month))
                day = DateTime.DaysInMonth(year, month);
            // Packs as ((year - 1980) * 16 + month) * 32 + day; for 2020-03-15 that is (40 * 16 +
            // 3) * 32 + 15 = 20591.
            return (Int16)(((year - 1980) * 16 + month) * 32 + day);
        }

        #region ISerializable Member
        // Implement this method to serialize data. The method is called 
        // on serialization.
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the packed number is written, under the key "date" that the private constructor
            // reads back; renaming the key makes data written under the old key unreadable.
            if (info == null)
                throw new System.ArgumentNullException("info");

            // Use the AddValue method to specify serialized values.
            info.AddValue("date", date);
        }

        // Implement this deserialization constructor for your class to allow
        // this class type to be deserialized.
        private Datum(SerializationInfo info, StreamingContext context) 
        {
            // The stored number is taken as it is, without clamping.
            if (info == null)
                throw new System.ArgumentNullException("info");

            // Get the values from info and assign them to the appropriate properties
            date = info.GetInt16("date");
        }
        #endregion
    }
}
