/*
 * Gives P/Invoke access to the native library named by DBADll.DLLName for reading, writing,
 * creating, deleting, searching, locking and unlocking the entries of a feature list and its
 * header, each call picking the list through its MERKMALTYPE argument.
 */
using System;
using System.Runtime.InteropServices;
using de.BrileTia.Infoman.DBA;
using Dll = System.Runtime.InteropServices.DllImportAttribute;
using DBADll = de.BrileTia.Infoman.Native.DBA.DBADll;

namespace de.BrileTia.Infoman.Native.MMLib
{
    /// <summary>
    /// DBADll entry points of the feature lists (one file per <see cref="MERKMALTYPE"/>).
    /// </summary>
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// file is a raw pointer, which is why the class is unsafe; the caller must keep that
        /// memory fixed for the duration of the call.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int MMLIB_Init(MERKMALTYPE typ, int size, byte* file);
        [Dll(DBADll.DLLName)] internal static extern IntPtr MMLIB_OeffneDatenbank(MERKMALTYPE typ);
        [Dll(DBADll.DLLName)] internal static extern void MMLIB_SchliesseDatenbank(MERKMALTYPE typ);
        [Dll(DBADll.DLLName)] internal static extern int MMLIB_GetSize(MERKMALTYPE typ);
        /// <summary>
        /// With no MarshalAs given, each bool result is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool MMLIB_LeseMerkmal(MERKMALTYPE typ, int nr, ref MERKMAL m);
        [Dll(DBADll.DLLName)] internal static extern bool MMLIB_SchreibeMerkmal(MERKMALTYPE typ, int nr, ref MERKMAL m);
        [Dll(DBADll.DLLName)] internal static extern int MMLIB_MerkmalAnlegen(MERKMALTYPE typ, ref MERKMAL m);
        [Dll(DBADll.DLLName)] internal static extern bool MMLIB_MerkmalLoeschen(MERKMALTYPE typ, int nr);
        /// <summary>
        /// With no CharSet given, kurz is passed as an ANSI string.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int MMLIB_SucheMerkmalKurztext(MERKMALTYPE typ, string kurz, ref MERKMAL m);
        [Dll(DBADll.DLLName)] internal static extern bool MMLIB_ReadHeader(MERKMALTYPE typ, ref DBAHEADER h);
        [Dll(DBADll.DLLName)] internal static extern bool MMLIB_WriteHeader(MERKMALTYPE typ, ref DBAHEADER h);
        [Dll(DBADll.DLLName)] internal static extern bool MMLIB_LockMerkmal(MERKMALTYPE typ, int nr);
        [Dll(DBADll.DLLName)] internal static extern bool MMLIB_UnlockMerkmal(MERKMALTYPE typ, int nr);
    }
}
