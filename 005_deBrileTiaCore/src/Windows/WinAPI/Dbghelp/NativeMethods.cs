/*
 * Declares the Dbghelp.dll MiniDumpWriteDump import, which writes a dump of a process into an open
 * file handle, along with its full-memory dump type value.
 */
using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Core.Windows.WinAPI.Dbghelp {
    static class NativeMethods {
        #region Constants
        public const int MINIDUMP_TYPE_MiniDumpWithFullMemory = 2;
        #endregion
        #region Functions
        [DllImport("Dbghelp.dll")]
        public static extern Boolean MiniDumpWriteDump(IntPtr hProcess, Int32 ProcessId, IntPtr hFile, Int32 DumpType, IntPtr ExceptionParam, IntPtr UserStreamParam, IntPtr CallbackParam);
        #endregion
    }
}
