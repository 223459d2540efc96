/*
 * Static gate to the native quantity-key file. Init hands the path to native code and keeps in
 * IsInitialized whether it answered 1; every other access method checks that flag first and throws
 * DBNotInitializedException when it is unset. Reads and writes go either through a handle from
 * OeffneDatenbank or, in the one-shot calls LeseSchluessel and SchreibeSchluessel, with
 * IntPtr.Zero.
 */
using System;
using System.Runtime.CompilerServices;
using de.BrileTia.Core.PInvoke;
using NativeSchluDBA = de.BrileTia.Infoman.Native.DBA.SchluDBA.NativeMethods;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Quantity keys (units of quantity goods), entries 1..99.
    /// </summary>
    public static class SchluDBA
    {
        /// <summary>
        /// Highest entry number; Read and SchreibeSchluessel pass id on to native code without
        /// checking it against this.
        /// </summary>
        public const int MAX_SCHLUESSEL = 99;

        private static bool IsInitialized;

        public static bool DatabaseIsInitialized() => IsInitialized;

        public static unsafe void Init(string file)
        {
            using (var buffer = new CStringBuffer(file, 260))
            {
                // A failed Init sets the flag back to false even after an earlier success; the
                // path buffer exists only for the length of this call.
                IsInitialized = NativeSchluDBA.SCHLUDBA_Init((byte*)buffer) == 1;
            }
        }

        public static IntPtr OeffneDatenbank()
        {
            CheckDatabaseInitialized();
            return NativeSchluDBA.SCHLUDBA_OeffneDatenbank();
        }

        public static void SchliesseDatenbank()
        {
            CheckDatabaseInitialized();
            NativeSchluDBA.SCHLUDBA_SchliesseDatenbank();
        }

        /// <exception cref="ReadRecordException">the entry could not be read</exception>
        public static SCHLUESSEL Read(IntPtr handle, int id)
        {
            CheckDatabaseInitialized();
            SCHLUESSEL s = default;
            // On a false return the default record is dropped and the id is carried in the
            // exception.
            if (!NativeSchluDBA.SCHLUDBA_Read(handle, id, ref s))
                throw new ReadRecordException(id);
            return s;
        }

        /// <summary>
        /// Opens, reads and closes.
        /// </summary>
        public static SCHLUESSEL LeseSchluessel(int id) => Read(IntPtr.Zero, id);

        public static bool SchreibeSchluessel(int id, SCHLUESSEL s)
        {
            CheckDatabaseInitialized();
            return NativeSchluDBA.SCHLUDBA_Write(IntPtr.Zero, id, ref s);
        }

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
                throw new DBNotInitializedException(nameof(SchluDBA));
        }
    }
}
