/*
 * Holds only the init state of the native transfer file: Init passes the path and stores whether
 * native code answered 1, and SetInitializedTrue sets the flag without calling native code.
 */
using de.BrileTia.Core.PInvoke;
using NativeUmlaDBA = de.BrileTia.Infoman.Native.DBA.UmlaDBA.NativeMethods;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Transfers of a till (the file of <see cref="UMLAGERSATZDATENSATZ"/> records).
    /// </summary>
    public static class UmlaDBA
    {
        private static bool IsInitialized;

        public static bool DatabaseIsInitialized() => IsInitialized;

        public static unsafe void Init(string file)
        {
            using (var buffer = new CStringBuffer(file, 260))
            {
                IsInitialized = NativeUmlaDBA.UMLADBA_Init((byte*)buffer) == 1;
            }
        }

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }
    }
}
