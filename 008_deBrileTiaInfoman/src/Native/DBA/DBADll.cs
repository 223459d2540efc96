/*
 * Holds the native DLL file name for interop imports; Dll is an alias for DllImportAttribute.
 */
using Dll = System.Runtime.InteropServices.DllImportAttribute;

namespace de.BrileTia.Infoman.Native.DBA
{
    static class DBADll
    {
        internal const string DLLName = "DBADll.dll";
    }
}
