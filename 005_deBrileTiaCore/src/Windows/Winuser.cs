/*
 * Asks the desktop compositor to draw an accent behind a WPF window by passing an unmanaged copy
 * of an AccentPolicy to SetWindowCompositionAttribute.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using de.BrileTia.Core.InteropServices;
using de.BrileTia.Core.Windows.WinAPI;

namespace de.BrileTia.Core.Windows
{
    /// <summary>
    /// user32.dll window functions.
    /// </summary>
    public static class Winuser
    {
        [DllImport("user32.dll")]
        private static extern int SetWindowCompositionAttribute(IntPtr hwnd, ref WindowCompositionAttributeData data);

        /// <summary>
        /// Sets the accent (blur, gradient) the desktop compositor draws behind the window.
        /// </summary>
        public static void ApplyCompositionAccentState(Window window, AccentState accentState)
        {
            // Handle is IntPtr.Zero until the window's native window exists, so call this only
            // once the window has been created, e.g. after SourceInitialized.
            var hwnd = new WindowInteropHelper(window).Handle;
            // The using block keeps the unmanaged AccentPolicy alive until the native call has
            // read it through Data.
            using (var accent = new StrucMalloc<AccentPolicy>(new AccentPolicy { AccentState = accentState }))
            {
                var data = new WindowCompositionAttributeData
                {
                    Attribute = WindowCompositionAttribute.WCA_ACCENT_POLICY,
                    Data = accent.Pointer,
                    SizeOfData = accent.StructSize
                };
                SetWindowCompositionAttribute(hwnd, ref data);
            }
        }
    }
}
