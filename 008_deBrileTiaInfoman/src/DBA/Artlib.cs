/*
 * Wraps the native article library. Init loads the file and records success in a static flag, and
 * every other member checks that flag first and throws DBNotInitializedException while it is
 * false. Records are read and written through the handle from OeffneDatenbank. A failed read
 * throws ReadRecordException, while writes, header access and Lock report failure as a bool.
 */
using System;
using System.Runtime.CompilerServices;
using de.BrileTia.Core.PInvoke;
using NativeArtlib = de.BrileTia.Infoman.Native.DBA.Artlib.NativeMethods;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Articles: designation, supplier and goods group texts and the chain of their single parts.
    /// </summary>
    public static class Artlib
    {
        private static bool IsInitialized;

        public static bool DatabaseIsInitialized() => IsInitialized;

        public static unsafe void Init(int size, string file)
        {
            using (var buffer = new CStringBuffer(file, 260))
            {
                // Only a native result of 1 counts as success; any other value sets the flag to
                // false, also on a repeated call after an earlier success.
                IsInitialized = NativeArtlib.ARTLIB_Init(size, (byte*)buffer) == 1;
            }
        }

        public static IntPtr OeffneDatenbank()
        {
            CheckDatabaseInitialized();
            return NativeArtlib.ARTLIB_OeffneDatenbank();
        }

        public static void SchliesseDatenbank()
        {
            CheckDatabaseInitialized();
            NativeArtlib.ARTLIB_SchliesseDatenbank();
        }

        public static int GetSize()
        {
            CheckDatabaseInitialized();
            return NativeArtlib.ARTLIB_GetSize();
        }

        /// <exception cref="ReadRecordException">the entry could not be read</exception>
        public static ARTIKEL ReadArtikel(IntPtr handle, int id)
        {
            CheckDatabaseInitialized();
            ARTIKEL b = default;
            // A failed read throws with the id, so a caller never receives the zeroed default
            // record as if it had been read.
            if (!NativeArtlib.ARTLIB_Read(handle, id, ref b))
                throw new ReadRecordException(id);
            return b;
        }

        public static bool WriteArtikel(IntPtr handle, int id, ARTIKEL b)
        {
            CheckDatabaseInitialized();
            return NativeArtlib.ARTLIB_Write(handle, id, ref b);
        }

        public static bool ReadHeader(out DBAHEADER header)
        {
            CheckDatabaseInitialized();
            // Assigning the out parameter before the call means it holds the default header, not
            // garbage, when the native read returns false.
            header = default;
            return NativeArtlib.ARTLIB_ReadHeader(ref header);
        }

        public static bool WriteHeader(DBAHEADER header)
        {
            CheckDatabaseInitialized();
            return NativeArtlib.ARTLIB_WriteHeader(ref header);
        }

        public static bool Lock(int id, bool lockIt)
        {
            CheckDatabaseInitialized();
            return NativeArtlib.ARTLIB_Lock(id, lockIt);
        }

        /// <summary>
        /// Sets the flag without ARTLIB_Init having succeeded, so the checks pass even though this
        /// class loaded no file.
        /// </summary>
        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
                throw new DBNotInitializedException(nameof(Artlib));
        }
    }
}
