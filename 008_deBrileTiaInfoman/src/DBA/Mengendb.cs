/*
 * Wraps the native quantity goods engine. InitDBA hands the file path to the engine in a C string
 * buffer and keeps whether the engine answered 1. LeseID reads one MENGENWARE by id, but only once
 * that flag is set. SetInitializedTrue sets the flag without calling the engine.
 */
using System.Runtime.CompilerServices;
using de.BrileTia.Core.PInvoke;
using NativeMengendb = de.BrileTia.Infoman.Native.DBA.Mengendb.NativeMethods;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Quantity goods: quantity and quantity key of the parts sold by quantity.
    /// </summary>
    public static class Mengendb
    {
        private static bool IsInitialized;

        public static bool DatabaseIsInitialized() => IsInitialized;

        public static unsafe void InitDBA(string file)
        {
            using (var buffer = new CStringBuffer(file, 260))
            {
                IsInitialized = NativeMengendb.MENGENDB_Init((byte*)buffer) == 1;
            }
        }

        /// <exception cref="ReadRecordException">the entry could not be read</exception>
        public static MENGENWARE LeseID(int id)
        {
            CheckDatabaseInitialized();
            MENGENWARE m = default;
            // The engine fills m through the reference; false means the record could not be read,
            // and the id is reported in the ReadRecordException.
            if (!NativeMengendb.MENGENDB_LeseID(id, ref m))
                throw new ReadRecordException(id);
            return m;
        }

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
                throw new DBNotInitializedException(nameof(Mengendb));
        }
    }
}
