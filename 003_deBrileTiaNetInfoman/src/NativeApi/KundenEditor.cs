using System;
using System.Windows;
using System.Windows.Interop;

namespace de.BrileTia.NetInfoman.NativeApi
{
    /// <summary>
    /// The customer editor's call into the native host: the host's "Kunden_Erweitern" function
    /// (extend the customer file, set version 2, set flags). The host hands the function in through
    /// <see cref="SetKunden_ErweiternCallback"/> before it opens windows.
    /// </summary>
    public static class KundenEditor
    {
        /// <summary>Host function: owner window handle, what to do (0 extend, 1 version 2, 2 flags).</summary>
        public delegate void Kunden_ErweiternCallback(IntPtr ownerHwnd, int zeichensetzen);

        private static Kunden_ErweiternCallback callback;

        public static void SetKunden_ErweiternCallback(Kunden_ErweiternCallback hostCallback)
        {
            callback = hostCallback;
        }

        public static void CallKunden_ErweiternCallback(Window owner, int zeichensetzen)
        {
            // Started stand-alone, no host handed a callback in: there is nothing to call.
            callback?.Invoke(new WindowInteropHelper(owner).Handle, zeichensetzen);
        }
    }
}
