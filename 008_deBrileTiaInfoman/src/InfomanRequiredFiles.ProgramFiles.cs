/*
 * Flags naming the program files an Infoman or Infocash installation needs. Attributes give each
 * member's file name, and the two executables also carry a minimum version. Every single member is
 * a distinct power of two, so members can be combined with bitwise OR and tested one by one.
 */
using System;
using System.Security.AccessControl;

namespace de.BrileTia.Infoman
{
    /// <summary>
    /// Values must stay distinct powers of two so that combinations keep each file separable.
    /// </summary>
    [Flags]
    public enum InfomanRequiredFiles
    {

        [InfomanRequiredFilesFileName(FileName = "infoman.exe")]
        [InfomanRequiredFilesMinVersion("6.0.0.0")]
        Infoman_exe = 1,
        
        [InfomanRequiredFilesFileName(FileName = "DBADLL.dll")]
        DbaDll = 2,

        [InfomanRequiredFilesFileName(FileName = "infoman.ini")]
        Infoman_Ini = 4,
        [InfomanRequiredFilesFileName(FileName = "IMTEXDEFS.dll")]
        IMTextDefsDll = 8,

        [InfomanRequiredFilesFileName(FileName = "IMGLOBAL.DLL")]
        IMGlobalDll = 16,

        [InfomanRequiredFilesFileName(FileName = "FILEIO.DLL")]
        FileIODll = 32,

        [InfomanRequiredFilesFileName(FileName = "LSTORAGE.DLL")]
        LSStorageDll = 64,

        [InfomanRequiredFilesFileName(FileName = "LSLISTEN.DLL")]
        LSListenDll = 128,

        [InfomanRequiredFilesFileName(FileName = "FILESORT.DLL")]
        FileSortDll = 256,

        [InfomanRequiredFilesFileName(FileName = "LSLINEREAD.DLL")]
        LSLineReadDll = 512,

        [InfomanRequiredFilesFileName(FileName = "LSSEPA.DLL")]
        LSSepaDll = 1024,

        [InfomanRequiredFilesFileName(FileName = "REPORT.DLL")]
        ReportDll = 2048,

        [InfomanRequiredFilesFileName(FileName = "ACTION.DLL")]
        ActionDll = 4096,

        [InfomanRequiredFilesFileName(FileName = "VIEWDLL.DLL")]
        ViewDll = 8192,

        [InfomanRequiredFilesFileName(FileName = "KassenDB_DLL.dll")]
        KassenDbDll = 16384,

        [InfomanRequiredFilesFileName(FileName = "wincash.exe")]
        [InfomanRequiredFilesMinVersion("6.0.0.0")]
        Infocash_exe = 32768,

        [InfomanRequiredFilesFileName(FileName = "kasse.ini")]
        Infocash_Ini = 65536,

        /// <summary>
        /// Contains only the libraries, not the executables or INI files.
        /// </summary>
        AllDlls = DbaDll | IMTextDefsDll | IMGlobalDll | FileIODll | LSStorageDll | LSListenDll | FileSortDll | LSLineReadDll | LSSepaDll | ReportDll | ActionDll | ViewDll | KassenDbDll,

        /// <summary>
        /// Adds only infoman.exe to the libraries, so infoman.ini is not part of this set.
        /// </summary>
        AllInfomanFiles = AllDlls|Infoman_exe,

        /// <summary>
        /// Unlike the Infoman set, this one includes the till's INI file.
        /// </summary>
        AllInfocashFiles = AllDlls | Infocash_exe | Infocash_Ini
    }
}
