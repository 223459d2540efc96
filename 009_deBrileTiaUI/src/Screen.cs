/*
 * Reports the working areas of the connected screens through Windows Forms and tests whether a
 * window lies on any of them.
 */
using System.Collections.Generic;
using System.Windows;

namespace de.BrileTia.UI
{
    public static class Screen
    {
        #region Static Methods

        public static Rect GetPrimaryScreenWorkingArea() { return System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.ToWPFRect(); }

        public static List<Rect> GetScreenWorkingAreas()
        {
            var ret = new List<Rect>();

            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                var rect = screen.WorkingArea.ToWPFRect();
                ret.Add(rect);
            }
            return ret;
        }

        public static bool IsOnScreen(this Window wind)
        {
            // Only a strip 20 units tall along the window's top edge is tested, so a window counts
            // as on screen when its top part reaches a working area, even if the rest lies off it.
            var rect = new Rect(wind.Left, wind.Top, wind.ActualWidth, 20);

            foreach (var screenArea in GetScreenWorkingAreas())
            {
                if (screenArea.IntersectsWith(rect))
                    return true;
            }
            return false;
        }

        #endregion Static Methods
    }
}
