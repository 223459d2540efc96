/*
 * Checks that every side of a Thickness meets the sign and special-value limits the caller
 * chooses.
 */
using System.Windows;

namespace de.BrileTia.UI
{
    public static class ThicknessExtension
    {
        /// <summary>
        /// Each flag lifts one restriction for all four sides. A single side that breaks any
        /// restriction still in force makes the result false.
        /// </summary>
        public static bool IsValid(this Thickness source, bool allowNegative, bool allowNaN, bool allowPositiveInfinity, bool allowNegativeInfinity)
        {
            if (allowNegative || (source.Left >= 0 && source.Right >= 0 && source.Top >= 0 && source.Bottom >= 0))
            {
                if (allowNaN || (!double.IsNaN(source.Left) && !double.IsNaN(source.Right) && !double.IsNaN(source.Top) && !double.IsNaN(source.Bottom)))
                {
                    if (allowPositiveInfinity || (!double.IsPositiveInfinity(source.Left) && !double.IsPositiveInfinity(source.Right) && !double.IsPositiveInfinity(source.Top) && !double.IsPositiveInfinity(source.Bottom)))
                    {
                        if (allowNegativeInfinity || (!double.IsNegativeInfinity(source.Left) && !double.IsNegativeInfinity(source.Right) && !double.IsNegativeInfinity(source.Top) && !double.IsNegativeInfinity(source.Bottom)))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public static bool IsValid(this Thickness source)
        {
            // With every flag false, only finite, non-negative sides pass. NaN and negative
            // infinity fail the non-negative check, and positive infinity fails its own check.
            return source.IsValid(false, false, false, false);
        }
    }
}
