/*
 * Keeps windows visible on the available screens and ends dialogs. MoveEverytingOnScreen first
 * moves a window that is on no screen to the primary working area, then shifts it inside the first
 * working area it overlaps. SetDialogResultOrClose sets DialogResult when it can and closes the
 * window otherwise.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace de.BrileTia.UI
{
    public static class WindowExtension
    {
        public static Rect GetWindowRect(this Window wind)
        {
            // Uses ActualWidth and ActualHeight, so the size is 0 before the window has been laid
            // out.
            return new Rect(wind.Left, wind.Top, wind.ActualWidth, wind.ActualHeight);
        }

        public static void MoveEverytingOnScreen(this Window wind)
        {
            MoveToValidScreenPosition(wind);
            Rect windRect = GetWindowRect(wind);
            foreach (Rect screenSize in Screen.GetScreenWorkingAreas())
            {
                if (screenSize.IntersectsWith(windRect))
                {
                    double diff = screenSize.Bottom - windRect.Bottom;
                    if (diff < 0)
                    {
                        wind.Top = wind.Top + diff;
                    }
                    diff = screenSize.Right - windRect.Right;
                    if (diff < 0)
                    {
                        wind.Left = wind.Left + diff;
                    }

                    // Bottom and right are corrected first, and the top-left check runs on the
                    // updated rect, so for a window larger than the screen the top-left corner
                    // wins. For example, a 1200-high window at top 0 in a 1040-high area moves to
                    // -160, then back to 0.
                    windRect = GetWindowRect(wind);
                    diff = windRect.Top - screenSize.Top;
                    if (diff < 0)
                    {
                        wind.Top = windRect.Top - diff;
                    }
                    diff = windRect.Left - screenSize.Left;
                    if (diff < 0)
                    {
                        wind.Left = windRect.Left - diff;
                    }
                    break;
                }
            }
        }

        public static void MoveToValidScreenPosition(this Window wind)
        {
            if (Screen.IsOnScreen(wind))
            {
                return;
            }
            Rect primScreen = Screen.GetPrimaryScreenWorkingArea();
            wind.Left = primScreen.Left;
            wind.Top = primScreen.Top;
        }

        public static void SetDialogResultOrClose(this Window wind, bool? result)
        {
            if (ComponentDispatcher.IsThreadModal)
            {
                // Setting DialogResult throws InvalidOperationException for a window not shown
                // with ShowDialog, even while another modal loop is running, so that case falls
                // back to Close.
                try
                {
                    wind.DialogResult = result;
                }
                catch (InvalidOperationException)
                {
                    wind.Close();
                }
            }
            else
            {
                wind.Close();
            }
        }
    }
}
