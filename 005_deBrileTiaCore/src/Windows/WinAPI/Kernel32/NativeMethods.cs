using System.Runtime.InteropServices;
using System.Text;

namespace de.BrileTia.Core.Windows.WinAPI.Kernel32
{
    /// <summary>
    /// kernel32.dll functions (on Linux: stubs/native/kernel32.c). The name is given without ".dll",
    /// as Mono maps "kernel32.dll" to its own few built-in functions.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        [DllImport("kernel32")]
        public static extern uint GetCurrentThreadId();
    }
}
