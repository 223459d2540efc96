/*
 * Declares two user32.dll functions: GetMenu yields a window's menu handle, which CheckMenuItem
 * then takes to set or clear an item's check mark.
 */
using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.NetInfoman.NativeApi
{
    internal static class User32
    {
        public const string DLLName = "user32.dll";

        /// <summary>
        /// MF_BYCOMMAND and MF_UNCHECKED are both zero, so values combine with OR; for example,
        /// MF_BYPOSITION | MF_CHECKED gives 0x408.
        /// </summary>
        public enum MF_CheckMenuItem : uint
        {
            MF_BYCOMMAND = 0x00000000,
            MF_BYPOSITION = 0x00000400,
            MF_CHECKED = 0x00000008,
            MF_UNCHECKED = 0x00000000
        }
        
        [DllImport("user32.dll")]
        public static extern UInt32 CheckMenuItem(IntPtr hmenu, UInt32 uIDCheckItem, MF_CheckMenuItem uCheck);

        [DllImport("user32.dll")]
        public static extern IntPtr GetMenu(IntPtr hWnd);
    }
}
