using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace de.BrileTia.Infoman.Native.WinApi.Kernel32dll
{
    /// <summary>
    /// kernel32.dll functions (on Linux: stubs/native/kernel32.c). The name is given without ".dll",
    /// as Mono maps "kernel32.dll" to its own few built-in functions.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool ReadFile(SafeFileHandle hFile, IntPtr lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, int lpOverlapped);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool SetDllDirectory(string lpPathName);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool FreeLibrary(IntPtr hModule);
    }
}
