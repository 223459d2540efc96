using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace de.BrileTia.NetInfoman.NativeApi
{
    /// <summary>
    /// The single part display's call into the native host: the host's picture viewer
    /// ("BilderAnzeigen") for an article and colour. The host hands the function in through
    /// <see cref="SetBilderAnzeigenCallback"/> before it opens windows.
    /// </summary>
    public static class GDIAnzeige
    {
        /// <summary>Host function: owner window handle, article number, colour text.</summary>
        public delegate void BilderAnzeigenCallback(IntPtr ownerHwnd, int artikelNummer, [MarshalAs(UnmanagedType.LPStr)] string farbtext);

        private static BilderAnzeigenCallback callback;

        public static void SetBilderAnzeigenCallback(BilderAnzeigenCallback hostCallback)
        {
            callback = hostCallback;
        }

        public static void CallBilderAnzeigenCallback(Window owner, int artikelNummer, string farbtext)
        {
            // Started stand-alone, no host handed a callback in: there is nothing to call.
            callback?.Invoke(new WindowInteropHelper(owner).Handle, artikelNummer, farbtext);
        }
    }
}
