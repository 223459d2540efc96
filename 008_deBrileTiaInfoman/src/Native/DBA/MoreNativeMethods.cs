/*
 * DBADll entry points behind the static wrappers Mengendb, Bezlib, Artlib, Teilezus, AuswahlDba,
 * SchluDBA, SernumDBA, UmlaDBA and VerkauferDBA. Read/Write take the handle of the Open call; with
 * IntPtr.Zero they open and close the file by themselves.
 */
using System;
using de.BrileTia.Infoman.DBA;
using Dll = System.Runtime.InteropServices.DllImportAttribute;

namespace de.BrileTia.Infoman.Native.DBA.Mengendb
{
    /// <summary>
    /// Mengendb declares only an Init and a lookup by id, with no open, close or handle. Every
    /// other class here is declared unsafe because its Init takes a raw byte pointer.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// The name reaches the native side as a bare byte pointer with no length, so the native
        /// side has to find where it ends. The caller must keep the bytes pinned, for example with
        /// fixed, until the call returns.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int MENGENDB_Init(byte* file);
        /// <summary>
        /// A ref struct parameter is passed by address and marshalled in and out, so whatever the
        /// native side writes into the MENGENWARE is in the caller's variable afterwards. The bool
        /// result crosses as a 4-byte Win32 BOOL, where any nonzero value reads as true.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool MENGENDB_LeseID(int id, ref MENGENWARE m);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.Bezlib
{
    /// <summary>
    /// Bezlib, Artlib and Teilezus declare the same nine calls with the same parameter shapes. They
    /// differ only in the prefix, the record struct and, for Teilezus, the names of the open and
    /// close calls.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern int BEZLIB_Init(int size, byte* file);
        /// <summary>
        /// The IntPtr returned here is the h the Read and Write calls take. SchliesseDatenbank
        /// takes no argument, so whatever it closes is tracked on the native side.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern IntPtr BEZLIB_OeffneDatenbank();
        [Dll(DBADll.DLLName)] internal static extern void BEZLIB_SchliesseDatenbank();
        [Dll(DBADll.DLLName)] internal static extern int BEZLIB_GetSize();
        [Dll(DBADll.DLLName)] internal static extern bool BEZLIB_Read(IntPtr h, int id, ref BEZEICHNUNGDATENSATZ b);
        [Dll(DBADll.DLLName)] internal static extern bool BEZLIB_Write(IntPtr h, int id, ref BEZEICHNUNGDATENSATZ b);
        /// <summary>
        /// The header calls take no handle, unlike Read and Write.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool BEZLIB_ReadHeader(ref DBAHEADER h);
        [Dll(DBADll.DLLName)] internal static extern bool BEZLIB_WriteHeader(ref DBAHEADER h);
        /// <summary>
        /// lockIt is marshalled as a 4-byte BOOL, like the result.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool BEZLIB_Lock(int id, bool lockIt);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.Artlib
{
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern int ARTLIB_Init(int size, byte* file);
        [Dll(DBADll.DLLName)] internal static extern IntPtr ARTLIB_OeffneDatenbank();
        [Dll(DBADll.DLLName)] internal static extern void ARTLIB_SchliesseDatenbank();
        [Dll(DBADll.DLLName)] internal static extern int ARTLIB_GetSize();
        [Dll(DBADll.DLLName)] internal static extern bool ARTLIB_Read(IntPtr h, int id, ref ARTIKEL a);
        [Dll(DBADll.DLLName)] internal static extern bool ARTLIB_Write(IntPtr h, int id, ref ARTIKEL a);
        [Dll(DBADll.DLLName)] internal static extern bool ARTLIB_ReadHeader(ref DBAHEADER h);
        [Dll(DBADll.DLLName)] internal static extern bool ARTLIB_WriteHeader(ref DBAHEADER h);
        [Dll(DBADll.DLLName)] internal static extern bool ARTLIB_Lock(int id, bool lockIt);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.Teilezus
{
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern int TEILEZUS_Init(int size, byte* file);
        [Dll(DBADll.DLLName)] internal static extern IntPtr TEILEZUS_OpenDBA();
        [Dll(DBADll.DLLName)] internal static extern void TEILEZUS_CloseDBA();
        [Dll(DBADll.DLLName)] internal static extern int TEILEZUS_GetSize();
        [Dll(DBADll.DLLName)] internal static extern bool TEILEZUS_Read(IntPtr h, int id, ref ETZUSATZ z);
        [Dll(DBADll.DLLName)] internal static extern bool TEILEZUS_Write(IntPtr h, int id, ref ETZUSATZ z);
        [Dll(DBADll.DLLName)] internal static extern bool TEILEZUS_ReadHeader(ref DBAHEADER h);
        [Dll(DBADll.DLLName)] internal static extern bool TEILEZUS_WriteHeader(ref DBAHEADER h);
        [Dll(DBADll.DLLName)] internal static extern bool TEILEZUS_Lock(int id, bool lockIt);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.AuswahlDba
{
    /// <summary>
    /// AuswahlDba's SchreibeNeu gets no id and returns an int. Its Lese, by contrast, is given the
    /// id.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern int AUSWAHLDBA_Init(byte* file);
        [Dll(DBADll.DLLName)] internal static extern int AUSWAHLDBA_GetSize();
        [Dll(DBADll.DLLName)] internal static extern bool AUSWAHLDBA_Lese(int id, ref AUSWAHLDATEI a);
        [Dll(DBADll.DLLName)] internal static extern int AUSWAHLDBA_SchreibeNeu(ref AUSWAHLDATEI a);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.SchluDBA
{
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern int SCHLUDBA_Init(byte* file);
        [Dll(DBADll.DLLName)] internal static extern IntPtr SCHLUDBA_OeffneDatenbank();
        [Dll(DBADll.DLLName)] internal static extern void SCHLUDBA_SchliesseDatenbank();
        [Dll(DBADll.DLLName)] internal static extern bool SCHLUDBA_Read(IntPtr h, int id, ref SCHLUESSEL s);
        [Dll(DBADll.DLLName)] internal static extern bool SCHLUDBA_Write(IntPtr h, int id, ref SCHLUESSEL s);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.SernumDBA
{
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// This Init takes two pinned byte pointers, one for the file and one for the sort file,
        /// and both must stay fixed for the whole call.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int SERNUMDBA_Init(int size, byte* file, byte* sortFile);
        [Dll(DBADll.DLLName)] internal static extern void SERNUMDBA_SchliesseDatenbank();
        [Dll(DBADll.DLLName)] internal static extern bool SERNUMDBA_LeseSeriennummer(int ident, ref SERIENNUM s);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.UmlaDBA
{
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern int UMLADBA_Init(byte* file);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.VerkauferDBA
{
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// VerkauferDBA declares a single load call and no Init of its own.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool VERKAUFERDBA_LoadVerkauferZusatz(int nr, ref VERKAEUFERZUSATZ z);
    }
}
