/*
 * Grows a WPF Size by border or padding amounts given as four sides, one uniform value or a
 * Thickness.
 */
using System.Windows;

namespace de.BrileTia.UI
{
    public static class SizeExtension
    {
        public static Size AddThickness(this Size s, double left, double top, double right, double bottom)
        {
            return new Size(s.Width + left + right, s.Height + top + bottom);
        }

        public static Size AddThickness(this Size s, double thickness)
        {
            // The uniform value counts on both sides, so Size(100, 50) with 5 becomes (110, 60).
            return new Size(s.Width + thickness * 2, s.Height + thickness * 2);
        }

        public static Size AddThickness(this Size s, Thickness thickness)
        {
            return s.AddThickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
        }
    }
}
