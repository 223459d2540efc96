/*
 * Static gate to the native file of single-part extra data. Init passes the entry count and the
 * path and stores whether native code answered 1; every other member except DatabaseIsInitialized
 * and SetInitializedTrue calls CheckDatabaseInitialized first. A handle from OpenDBA goes to Read
 * and Write, the file header is read and written through its own pair of calls, and Lock forwards
 * an entry id and a bool to native code.
 */
using System;
using System.Runtime.CompilerServices;
using de.BrileTia.Core.PInvoke;
using NativeTeilezus = de.BrileTia.Infoman.Native.DBA.Teilezus.NativeMethods;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Extra data of the single parts (storage place, colour text).
    /// </summary>
    public static class Teilezus
    {
        private static bool IsInitialized;

        public static bool DatabaseIsInitialized() => IsInitialized;

        public static unsafe void Init(int size, string file)
        {
            using (var buffer = new CStringBuffer(file, 260))
            {
                IsInitialized = NativeTeilezus.TEILEZUS_Init(size, (byte*)buffer) == 1;
            }
        }

        public static IntPtr OpenDBA()
        {
            CheckDatabaseInitialized();
            return NativeTeilezus.TEILEZUS_OpenDBA();
        }

        public static void CloseDBA()
        {
            CheckDatabaseInitialized();
            NativeTeilezus.TEILEZUS_CloseDBA();
        }

        public static int GetSize()
        {
            CheckDatabaseInitialized();
            return NativeTeilezus.TEILEZUS_GetSize();
        }

        /// <exception cref="ReadRecordException">the entry could not be read</exception>
        public static ETZUSATZ Read(IntPtr handle, int id)
        {
            CheckDatabaseInitialized();
            ETZUSATZ b = default;
            // The struct is filled in place by native code; a false return becomes
            // ReadRecordException, so a caller never receives the record of a failed read.
            if (!NativeTeilezus.TEILEZUS_Read(handle, id, ref b))
                throw new ReadRecordException(id);
            return b;
        }

        public static bool Write(IntPtr handle, int id, ETZUSATZ b)
        {
            CheckDatabaseInitialized();
            return NativeTeilezus.TEILEZUS_Write(handle, id, ref b);
        }

        public static bool ReadHeader(out DBAHEADER header)
        {
            CheckDatabaseInitialized();
            // An out parameter must be assigned before it can be passed by ref; on a false return
            // the caller gets whatever native code left in the default header.
            header = default;
            return NativeTeilezus.TEILEZUS_ReadHeader(ref header);
        }

        public static bool WriteHeader(DBAHEADER header)
        {
            CheckDatabaseInitialized();
            return NativeTeilezus.TEILEZUS_WriteHeader(ref header);
        }

        public static bool Lock(int id, bool lockIt)
        {
            CheckDatabaseInitialized();
            return NativeTeilezus.TEILEZUS_Lock(id, lockIt);
        }

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
                throw new DBNotInitializedException(nameof(Teilezus));
        }
    }
}
