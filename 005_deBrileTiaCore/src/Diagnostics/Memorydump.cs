/*
 * Writes a full-memory minidump of a process to a file through MiniDumpWriteDump, optionally with
 * the current exception attached. GetExceptionInfo builds the exception record in unmanaged
 * memory; the record is passed to the native call and freed afterwards. The return value is the
 * native call's success flag.
 */
using de.BrileTia.Core.Windows.WinAPI;
using de.BrileTia.Core.Windows.WinAPI.Dbghelp;
using Dbghelp = de.BrileTia.Core.Windows.WinAPI.Dbghelp;
using Kernel32 = de.BrileTia.Core.Windows.WinAPI.Kernel32;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace de.BrileTia.Core.Diagnostics
{
    public static class Memorydump
    {
        public static bool Dump(string file, Process process)
        { return Dump(file, process, false, null); }
        public static bool Dump(string file)
        { return Dump(file, Process.GetCurrentProcess(), false, null); }

        /// <summary>
        /// Erstellt eine Minidump Datei an den über file angegebenen Dateipfad. Der Prozess ist in process enthalten.
        /// Wenn includeExceptionInfo auf true gesetzt wird, darf nativeThreadID nicht null sein. Es müssen alle Nativen Threads beachtet werden!
        /// </summary>
        /// <param name="file"></param>
        /// <param name="process"></param>
        /// <param name="includeExceptionInfo"></param>
        /// <param name="nativeThreadID"></param>
        /// <returns></returns>
        public static bool Dump(string file, Process process, bool includeExceptionInfo, uint? nativeThreadID)
        {
            if (process == null)
                throw new ArgumentNullException(nameof(process));

            // Exception info needs a thread ID, and zero is rejected just like null.
            if (includeExceptionInfo && (nativeThreadID == null || nativeThreadID == 0))
                throw new ArgumentNullException(nameof(nativeThreadID));

            IntPtr exceptionIntPtr = IntPtr.Zero;

            if (includeExceptionInfo)
                exceptionIntPtr = GetExceptionInfo(nativeThreadID.Value);

            bool dumpCreated;

            // FileMode.Create replaces any existing file; the raw handle is valid only inside this
            // using block, where the native call runs.
            using (var saveFile = new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                dumpCreated = Dbghelp.NativeMethods.MiniDumpWriteDump(process.Handle, process.Id, saveFile.SafeFileHandle.DangerousGetHandle(), (int)MINIDUMP_TYPE.MiniDumpWithFullMemory, exceptionIntPtr, IntPtr.Zero, IntPtr.Zero);
            }
            // Frees the block allocated by GetExceptionInfo once the native call has returned.
            if (exceptionIntPtr != IntPtr.Zero)
                Marshal.FreeHGlobal(exceptionIntPtr);

            return dumpCreated;
        }
        public static bool DumpCurrentException(string file)
        { return Dump(file, Process.GetCurrentProcess(), true, Kernel32.NativeMethods.GetCurrentThreadId()); }
        /// <summary>
        /// Erstellt einen Minidump vom aktuellen Prozess an den in file angegebenen Dateipfad.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [Obsolete("de.BrileTia.Core.Diagnostics.Memorydump.Dump(string file) verwenden!")]
        public static bool DumpCurrentProcess(string file)
        { return Dump(file); }
        private static IntPtr GetExceptionInfo(uint nativeThreadID)
        {
            // ClientPointers 1 marks the exception pointers as an address inside the dumped
            // process. GetExceptionPointers returns zero outside exception handling, which the
            // check below turns into an exception.
            var mei = new MINIDUMP_EXCEPTION_INFORMATION
            {
                ClientPointers = 1,
                ExceptionPointers = Marshal.GetExceptionPointers(),
                ThreadId = nativeThreadID
            };
            if (mei.ExceptionPointers == IntPtr.Zero)
                throw new InvalidOperationException("Marshal." + nameof(Marshal.GetExceptionPointers) + "() returned NULL! No Exception was found!");

            // The caller owns this unmanaged copy and must release it with FreeHGlobal.
            var meiIntptr = Marshal.AllocHGlobal(Marshal.SizeOf(mei));
            Marshal.StructureToPtr(mei, meiIntptr, false);
            return meiIntptr;
        }
    }
}
