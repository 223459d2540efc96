namespace de.BrileTia.Core
{
    /// <summary>
    /// Conversions to <see cref="byte"/> that clamp instead of overflowing.
    /// </summary>
    public static class ByteExtension
    {
        public static byte ClampByte(this ulong value)
        {
            return value > byte.MaxValue ? byte.MaxValue : (byte)value;
        }

        public static byte ToClampedByte(this double value)
        {
            return value <= 0 ? (byte)0 : value >= byte.MaxValue ? byte.MaxValue : (byte)value;
        }
    }
}
