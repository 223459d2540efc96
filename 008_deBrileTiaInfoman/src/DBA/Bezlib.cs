/*
 * Wraps the native designation library. Init sets a static flag on success, and every other member
 * throws DBNotInitializedException while it is unset. ReadBezeichnung and LeseBezeichnung both go
 * through ReadDatensatz and keep only the feature numbers, dropping the chain fields.
 * LeseBezeichnung passes IntPtr.Zero instead of a handle from OeffneDatebank.
 */
using System;
using System.Runtime.CompilerServices;
using de.BrileTia.Core.PInvoke;
using NativeBezlib = de.BrileTia.Infoman.Native.DBA.Bezlib.NativeMethods;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Designations: the feature numbers an article is described by.
    /// </summary>
    public static class Bezlib
    {
        private static bool IsInitialized;

        public static bool DatabaseIsInitialized() => IsInitialized;

        public static unsafe void Init(int size, string file)
        {
            using (var buffer = new CStringBuffer(file, 260))
            {
                // Any native result other than 1 leaves the flag false, so every later call throws
                // until Init succeeds.
                IsInitialized = NativeBezlib.BEZLIB_Init(size, (byte*)buffer) == 1;
            }
        }

        public static IntPtr OeffneDatebank()
        {
            CheckDatabaseInitialized();
            return NativeBezlib.BEZLIB_OeffneDatenbank();
        }

        public static void SchliesseDatenbank()
        {
            CheckDatabaseInitialized();
            NativeBezlib.BEZLIB_SchliesseDatenbank();
        }

        public static int GetSize()
        {
            CheckDatabaseInitialized();
            return NativeBezlib.BEZLIB_GetSize();
        }

        /// <summary>
        /// Reads a designation from the file opened with <see cref="OeffneDatebank"/>.
        /// </summary>
        public static BEZEICHNUNG ReadBezeichnung(IntPtr handle, int id) => ReadDatensatz(handle, id).bd_b;

        /// <summary>
        /// Opens, reads and closes.
        /// </summary>
        public static BEZEICHNUNG LeseBezeichnung(int id) => ReadDatensatz(IntPtr.Zero, id).bd_b;

        /// <exception cref="ReadRecordException">the entry could not be read</exception>
        public static BEZEICHNUNGDATENSATZ ReadDatensatz(IntPtr handle, int id)
        {
            CheckDatabaseInitialized();
            BEZEICHNUNGDATENSATZ b = default;
            // IsUsed is not checked here, so a free record comes back too, with next_or_anfang
            // holding the next free record rather than a chain start.
            if (!NativeBezlib.BEZLIB_Read(handle, id, ref b))
                throw new ReadRecordException(id);
            return b;
        }

        public static bool WriteDatensatz(IntPtr handle, int id, BEZEICHNUNGDATENSATZ b)
        {
            CheckDatabaseInitialized();
            // Unlike a read, a failed write doesn't throw and only returns false.
            return NativeBezlib.BEZLIB_Write(handle, id, ref b);
        }

        public static bool ReadHeader(out DBAHEADER header)
        {
            CheckDatabaseInitialized();
            // Assigning the out parameter first means it holds the default header when the native
            // read fails.
            header = default;
            return NativeBezlib.BEZLIB_ReadHeader(ref header);
        }

        public static bool WriteHeader(DBAHEADER header)
        {
            CheckDatabaseInitialized();
            return NativeBezlib.BEZLIB_WriteHeader(ref header);
        }

        public static bool Lock(int id, bool lockIt)
        {
            CheckDatabaseInitialized();
            return NativeBezlib.BEZLIB_Lock(id, lockIt);
        }

        /// <summary>
        /// Sets the flag without BEZLIB_Init having succeeded, so the checks pass even though this
        /// class opened no file.
        /// </summary>
        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
                throw new DBNotInitializedException(nameof(Bezlib));
        }
    }
}
