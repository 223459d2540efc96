/*
 * Clips WPF rectangles to bounds and converts between a WPF Rect and System.Drawing.Rectangle
 * using scale factors from PixelHelper.
 */
using System.Windows;

namespace de.BrileTia.UI
{
    public static class RectExtension
    {
        /// <summary>
        /// Clips one edge at a time. Left and top move the origin inward and shrink the size, while
        /// right and bottom only shrink it, and every size is clamped at 0. For example, rect (-10,
        /// 0, 50, 20) in bounds (0, 0, 100, 100) loses 10 on the left and becomes (0, 0, 40, 20),
        /// while rect (80, 0, 50, 20) has Right 130, offset -30, and width 50 - 30 = 20.
        /// </summary>
        public static Rect LimitToBounds(this Rect rect, Rect bounds)
        {
            var newRect = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
            if (rect.X < bounds.Left)
            {
                double offset = bounds.Left - newRect.X;
                if (offset > 0)
                {
                    offset = newRect.Width - offset;
                    if (offset < 0)
                    {
                        offset = 0;
                    }
                    newRect.Width = offset;
                }
                newRect.X = bounds.Left;
            }

            if (rect.Y < bounds.Top)
            {
                double offset = bounds.Top - newRect.Y;
                if (offset > 0)
                {
                    offset = newRect.Height - offset;
                    if (offset < 0)
                    {
                        offset = 0;
                    }
                    newRect.Height = offset;
                }
                newRect.Y = bounds.Top;
            }

            // Right and bottom are checked against newRect, so they see the result of the left and
            // top clipping.
            if (newRect.Right > bounds.Right)
            {
                double offset = bounds.Right - newRect.Right;
                if (offset < 0)
                {
                    offset = newRect.Width + offset;
                    if (offset < 0)
                    {
                        offset = 0;
                    }
                }
                newRect.Width = offset;
            }

            if (newRect.Bottom > bounds.Bottom)
            {
                double offset = bounds.Bottom - newRect.Bottom;
                if (offset < 0)
                {
                    offset = newRect.Height + offset;
                    if (offset < 0)
                    {
                        offset = 0;
                    }
                }
                newRect.Height = offset;
            }

            return newRect;
        }

        public static System.Drawing.Rectangle ToDrawingRect(this Rect rect)
        {
            // Multiplies by the scale factors and truncates through the int cast. With a factor of
            // 1.5, X = 10.5 becomes 15.
            PixelHelper.GetDPIPixelScaleFactor(out double xFactor, out double yFactor);
            return new System.Drawing.Rectangle((int)(rect.X * xFactor), (int)(rect.Y * yFactor), (int)(rect.Width * xFactor), (int)(rect.Height * yFactor));
        }

        public static Rect ToWPFRect(this System.Drawing.Rectangle rect)
        {
            PixelHelper.GetDPIPixelScaleFactor(out double xFactor, out double yFactor);
            // Divides by the same factors, the inverse of ToDrawingRect apart from that
            // truncation.
            return new Rect(rect.X / xFactor, rect.Y / yFactor, rect.Width / xFactor, rect.Height / yFactor);
        }
    }
}
