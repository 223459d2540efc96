/*
 * Exposes the Windows GetCurrentThreadId function, which returns the calling thread's native
 * identifier as an unsigned value.
 */
using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.NetInfoman.NativeApi
{
    internal static class Kernel32
    {
        [DllImport("kernel32.dll")]
        public static extern UInt32 GetCurrentThreadId();
    }
}
