using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Core.Windows.WinAPI.Dbghelp {
    /// <summary>
    /// Layout must match the native dbghelp definition exactly; field order must not change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)] // Pack=4 is important! So it works also for x64!
    public struct MINIDUMP_EXCEPTION_INFORMATION {
        public uint ThreadId;
        public IntPtr ExceptionPointers;
        public int ClientPointers;
    }
}
