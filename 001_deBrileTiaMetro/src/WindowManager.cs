using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace LSDOTNETUIMETRO
{
    /// <summary>
    /// Opens WPF windows for an unmanaged host: the host window (its handle) becomes the owner, and
    /// the host's menu item is ticked while a window opened through <see cref="Show{TWindow}"/> is open.
    /// Calls are made on the UI thread of the running application.
    /// </summary>
    public static class WindowManager
    {
        private static readonly List<Window> openWindows = new List<Window>();

        [DllImport("user32.dll")]
        private static extern uint CheckMenuItem(IntPtr hmenu, uint uIDCheckItem, uint uCheck);

        [DllImport("user32.dll")]
        private static extern IntPtr GetMenu(IntPtr hWnd);

        public static bool IsOpen(Type windowType)
        {
            return openWindows.Any(w => w.GetType() == windowType);
        }

        /// <summary>
        /// Opens the window without blocking; MF_BYCOMMAND | MF_CHECKED (8) ticks the menu item
        /// until the window closes (MF_UNCHECKED).
        /// </summary>
        public static void Show<TWindow>(IntPtr nativeParent, uint menuID) where TWindow : Window, new()
        {
            TWindow window = Create<TWindow>(nativeParent);
            IntPtr menu = GetMenu(nativeParent);
            CheckMenuItem(menu, menuID, 8);
            window.Closed += (s, e) => CheckMenuItem(menu, menuID, 0);
            window.Show();
        }

        public static void ShowDialog<TWindow>(IntPtr nativeParent) where TWindow : Window, new()
        {
            Create<TWindow>(nativeParent).ShowDialog();
        }

        private static TWindow Create<TWindow>(IntPtr nativeParent) where TWindow : Window, new()
        {
            TWindow window = new TWindow();
            new WindowInteropHelper(window).Owner = nativeParent;
            openWindows.Add(window);
            window.Closed += (s, e) => openWindows.Remove(window);
            return window;
        }
    }
}
