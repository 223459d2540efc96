using System.Runtime.CompilerServices;
using de.BrileTia.Core.PInvoke;
using NativeSernumDBA = de.BrileTia.Infoman.Native.DBA.SernumDBA.NativeMethods;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Serial numbers of the single parts, looked up by ident number.
    /// </summary>
    public static class SernumDBA
    {
        private static bool IsInitialized;

        public static bool DatabaseIsInitialized() => IsInitialized;

        /// <param name="size">entries of the file</param>
        /// <param name="file">the serial number file</param>
        /// <param name="sortFile">temporary file of the engine's index by ident number</param>
        public static unsafe void Init(int size, string file, string sortFile)
        {
            using (var buffer = new CStringBuffer(file, 260))
            using (var sort = new CStringBuffer(sortFile, 260))
            {
                IsInitialized = NativeSernumDBA.SERNUMDBA_Init(size, (byte*)buffer, (byte*)sort) == 1;
            }
        }

        public static void SchliesseDatenbank()
        {
            NativeSernumDBA.SERNUMDBA_SchliesseDatenbank();
        }

        /// <exception cref="ReadRecordException">no serial number is stored for <paramref name="ident"/></exception>
        public static SERIENNUM LeseSeriennummer(int ident)
        {
            CheckDatabaseInitialized();
            SERIENNUM s = default;
            if (!NativeSernumDBA.SERNUMDBA_LeseSeriennummer(ident, ref s))
                throw new ReadRecordException(ident);
            return s;
        }

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
                throw new DBNotInitializedException(nameof(SernumDBA));
        }
    }
}
