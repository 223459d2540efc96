/*
 * Gathers the setup and file helpers used around the native database engine. InitDll points the
 * DLL search path at the installation folder, builds an InitConfig from one of the INI files and
 * starts the database accessors. RenewDllImports and FreeDllHandle load and unload native
 * libraries, keeping their handles in a static dictionary keyed by path. FindInfomanDirectorys
 * scans drive folders for the files named by the flags, GetInfomanIniValue reads one INI value,
 * and CalculateDBEntrys derives a record count from a file's length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using de.BrileTia.Infoman.Native.WinApi.Kernel32dll;
using System.IO;
using System.ComponentModel;
using System.Threading;
using de.BrileTia.Infoman.DBA;
using System.Threading.Tasks;

namespace de.BrileTia.Infoman
{
    /// <summary>
    /// Flags to determine which files to look for in <see cref="InfomanToolBox.FindInfomanDirectory"/>.
    /// Each flag here is assigned a file via <see cref="InfomanRequiredFilesFileNameAttribute"/>..
    /// </summary>
    [Flags]
    public enum InfomanRequiredFiles
    {
        /// <summary>
        /// Search for infocash.ini
        /// </summary>
        [InfomanRequiredFilesFileName(FileName = "infocash.ini")]
        InfocashIni = 1 << 0,

        /// <summary>
        /// Search for infomann.ini
        /// </summary>
        [InfomanRequiredFilesFileName(FileName = "infomann.ini")]
        InfomannInii = 1 << 1,

        /// <summary>
        /// Search for EXPLIRT32.dll
        /// </summary>
        [InfomanRequiredFilesFileName(FileName = "EXPLIRT32.dll"), InfomanRequiredFilesMinVersion("1.3.39.901")]
        Explirt = 1 << 2,

        /// <summary>
        /// Search for infodbae.dll
        /// </summary>
        [InfomanRequiredFilesFileName(FileName = "infodbae.dll"), InfomanRequiredFilesMinVersion("1.40.36.917")]
        InfoDBE = 1 << 3,

        /// <summary>
        /// Search for brand.dat
        /// </summary>
        [InfomanRequiredFilesFileName(FileName = "brand.dat")]
        BrandDat = 1 << 4,

        /// <summary>
        /// Carries no file name attribute and is not part of AnyInfoman or AnyInclComDir, so
        /// GetFileName returns null for it.
        /// </summary>
        AnyNonInfomanDll = 1 << 5,

        /// <summary>
        /// Search for common directory required for phaedrus
        /// </summary>
        [InfomanRequiredFilesFileName(FileName = "common")]
        IsCommonDir = 1 << 6,

        /// <summary>
        /// Search for any required file to identify Infoman
        /// </summary>
        AnyInfoman = InfocashIni | InfomannInii | Explirt | InfoDBE | BrandDat,

        /// <summary>
        /// Search for any required file to identify Infoman, or a common directory
        /// </summary>
        AnyInclComDir = InfocashIni | InfomannInii | Explirt | InfoDBE | BrandDat | IsCommonDir,

        // The members of InfomanRequiredFiles.ProgramFiles.cs, each on a bit of its own.
        [InfomanRequiredFilesFileName(FileName = "infoman.exe"), InfomanRequiredFilesMinVersion("6.0.0.0")] Infoman_exe = 1 << 7,
        [InfomanRequiredFilesFileName(FileName = "DBADLL.dll")] DbaDll = 1 << 8,
        [InfomanRequiredFilesFileName(FileName = "infoman.ini")] Infoman_Ini = 1 << 9,
        [InfomanRequiredFilesFileName(FileName = "IMTEXDEFS.dll")] IMTextDefsDll = 1 << 10,
        [InfomanRequiredFilesFileName(FileName = "IMGLOBAL.DLL")] IMGlobalDll = 1 << 11,
        [InfomanRequiredFilesFileName(FileName = "FILEIO.DLL")] FileIODll = 1 << 12,
        [InfomanRequiredFilesFileName(FileName = "LSTORAGE.DLL")] LSStorageDll = 1 << 13,
        [InfomanRequiredFilesFileName(FileName = "LSLISTEN.DLL")] LSListenDll = 1 << 14,
        [InfomanRequiredFilesFileName(FileName = "FILESORT.DLL")] FileSortDll = 1 << 15,
        [InfomanRequiredFilesFileName(FileName = "LSLINEREAD.DLL")] LSLineReadDll = 1 << 16,
        [InfomanRequiredFilesFileName(FileName = "LSSEPA.DLL")] LSSepaDll = 1 << 17,
        [InfomanRequiredFilesFileName(FileName = "REPORT.DLL")] ReportDll = 1 << 18,
        [InfomanRequiredFilesFileName(FileName = "ACTION.DLL")] ActionDll = 1 << 19,
        [InfomanRequiredFilesFileName(FileName = "VIEWDLL.DLL")] ViewDll = 1 << 20,
        [InfomanRequiredFilesFileName(FileName = "KassenDB_DLL.dll")] KassenDbDll = 1 << 21,
        [InfomanRequiredFilesFileName(FileName = "wincash.exe"), InfomanRequiredFilesMinVersion("6.0.0.0")] Infocash_exe = 1 << 22,
        [InfomanRequiredFilesFileName(FileName = "kasse.ini")] Infocash_Ini = 1 << 23,
        AllDlls = DbaDll | IMTextDefsDll | IMGlobalDll | FileIODll | LSStorageDll | LSListenDll | FileSortDll | LSLineReadDll | LSSepaDll | ReportDll | ActionDll | ViewDll | KassenDbDll,
        AllInfomanFiles = AllDlls | Infoman_exe,
        AllInfocashFiles = AllDlls | Infocash_exe | Infocash_Ini
    }

    /// <summary>
    /// Options for <see cref="InfomanToolBox.FindInfomanDirectory"/>.
    /// </summary>
    [Flags]
    public enum InfomanSearchOptions
    {
        None = 0,
        /// <summary>
        /// Search all drives
        /// </summary>
        SearchAllDrives = 1,
        /// <summary>
        /// Search network shares
        /// </summary>
        SearchNetworkShares = 2,
        /// <summary>
        /// Also check version numbers of files
        /// </summary>
        CheckVersions = 4,

        /// <summary>
        /// <see cref="SearchAllDrives"/> | <see cref="SearchNetworkShares"/> | <see cref="CheckVersions"/>
        /// </summary>
        All =
            SearchAllDrives |
            SearchNetworkShares |
            CheckVersions,

        /// <summary>
        /// <see cref="SearchAllDrives"/> | <see cref="CheckVersions"/>
        /// </summary>
        WithoutNetworkShares =
            SearchAllDrives |
            CheckVersions
    }
    /// <summary>
    /// Collections of tools for working with Infoman DLLs.
    /// </summary>
    public static class InfomanToolBox
    {
        #region Load DLLs
        /// <summary>
        /// Initializes the DLLs
        /// </summary>
        /// <param name="iniFile">Initialisation file (may be infocash.ini or infomann.ini)</param>
        /// <param name="isInfomannIni">true if <paramref name="iniFile"/> is infomann.ini, false if it is infocash.ini</param>
        /// <param name="cacheOptions">The caching for parts- and customer-DBAs</param>
        /// <param name="useRelayDBs">Use <see cref="EINZELTEILRELAY"/> and <see cref="KUNDENRELAY"/> instead of <see cref="EINZELTEIL"/> and <see cref="KUNDEN"/></param>
        /// <param name="initNativeDBs">Passed on to the DBA initialisation</param>
        /// <returns>The initialisation config</returns>
        public static InitConfig InitDll(String iniFile, Boolean isInfomannIni, CacheOptions cacheOptions, Boolean useRelayDBs, Boolean initNativeDBs)
        {
            // set dll search directory to the main directory, not the common directory
            SetDllDirectory( Path.GetDirectoryName( iniFile ) );

            // initialize configuration
            InitConfig conf = null;
            // if using infomann create the init config from the main directory infomann.ini
            if ( isInfomannIni )
                conf = InitConfig.GenerateFromInfomanIni( iniFile );
            // else use infocash.ini
            else
                conf = InitConfig.GenerateFromInfocashIni( iniFile );

            // initialize the DBAs
            InitConfig.InitializeDBAs( conf, cacheOptions, useRelayDBs, initNativeDBs );

            // return useful information
            return conf;
        }

        /// <summary>
        /// Sets the directory in which DLLS are searched for by windows
        /// </summary>
        /// <param name="directory">Main Infoman directory, not common director</param>
        public static void SetDllDirectory( String directory )
        {
            // SetDllDirectory is process-wide and replaces any folder set before, so it affects
            // every later library load in the process; a false result becomes a Win32Exception
            // with the last error code.
            if ( !NativeMethods.SetDllDirectory( directory ) )
                throw new Win32Exception( Marshal.GetLastWin32Error() );
        }


        /// <summary>
        /// Loaded DLLs
        /// </summary>
        static Dictionary<String, IntPtr> handles = new Dictionary<String, IntPtr>();

        /// <summary>
        /// Loads a new copy of a DLLs from the path specified.
        /// </summary>
        /// <param name="dll">Filename</param>
        public static void RenewDllImports( String dll )
        {
            // The handles dictionary is keyed by the exact string passed in and is used without a
            // lock, so C:\A\x.dll and c:\a\x.dll are two separate entries.
            if ( handles.ContainsKey( dll ) )
            {
                // A stored zero handle is only dropped, not freed; FreeLibrary lowers the module's
                // reference count, so the library leaves memory only when no other load still
                // holds it.
                if ( handles[dll] != IntPtr.Zero )
                    if ( !NativeMethods.FreeLibrary( handles[dll] ) )
                        throw new Win32Exception( Marshal.GetLastWin32Error() );
                // Removed only after a successful free; if FreeLibrary fails, the exception leaves
                // the old entry in place.
                handles.Remove( dll );
            }

            // Pointing the search folder at the DLL's own folder lets LoadLibrary find the
            // libraries it depends on there; this also changes the process-wide search folder.
            SetDllDirectory( Path.GetDirectoryName( dll ) );

            IntPtr dllHandle = NativeMethods.LoadLibrary( dll );
            if ( dllHandle == IntPtr.Zero )
                throw new Win32Exception( Marshal.GetLastWin32Error() );

            // Add cannot collide because any earlier entry was removed above.
            handles.Add( dll, dllHandle );
        }

        /// <summary>
        /// Unloads a DLL
        /// </summary>
        /// <param name="dll">Filename</param>
        public static void FreeDllHandle( String dll )
        {
            // An unknown name is ignored, so a second call for the same name does nothing.
            if ( !handles.ContainsKey( dll ) )
                return;

            if ( !NativeMethods.FreeLibrary( handles[dll] ) )
                throw new Win32Exception( Marshal.GetLastWin32Error() );
            // As in RenewDllImports, the entry stays when FreeLibrary fails.
            handles.Remove( dll );
        }
        #endregion

        #region Native Configuration's
        // INI EXTENTIONS
        public static string GetInfomanIniValue( String file, String group, String property )
        {
            // Any failure, such as a missing file or no read access, is swallowed and reported as
            // null, the same result as an absent key.
            try
            {
                using ( StreamReader sr = new StreamReader( System.IO.File.OpenRead( file ) ) )
                {
                    Boolean isInSection = false;

                    // Reads to the end of the stream; a later header with the same name enters the
                    // section again.
                    while ( sr.Peek() > -1 )
                    {
                        var line = sr.ReadLine().Trim();
                        // The header match is exact and case-sensitive after trimming the whole
                        // line: [Main] matches group Main, but [main] does not.
                        if ( line == "[" + group + "]" )
                            isInSection = true;
                        else if ( isInSection )
                        {
                            // Needs '=' after at least one character; the key itself is not
                            // trimmed, so "Path = C:\x" yields the key "Path " and does not match
                            // Path.
                            if ( line.IndexOf( '=' ) > 0 )
                            {
                                var split = line.Split( new[] { '=' }, 2 );
                                // Returns all text after the first '=', so Conn=a=b gives a=b,
                                // and the value keeps any spaces after the '='.
                                if ( split[0] == property )
                                    return split[1];
                            }
                            else if ( line.StartsWith( "[" ) && line.EndsWith( "]" ) )
                                isInSection = false;
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the given key.
        /// </summary>
        /// <param name="key">Resource key</param>
        /// <returns><paramref name="key"/></returns>
        [Obsolete]
        public static string GetResourceString( string key )
        {
            // Returns its argument unchanged.
            return key;
        }

        /// <summary>
        /// Calculates how many entries fit in a DB file
        /// </summary>
        /// <typeparam name="T">DBA structure type</typeparam>
        /// <param name="file">DB filename</param>
        /// <returns>Integer representation of entries that can be stored</returns>
        public static int CalculateDBEntrys<T>( string file ) where T : struct
        {
            // Passes typeof(T) on, so the file is assumed to start with a header.
            return CalculateDBEntrys( file, typeof( T ) );
        }


        /// <summary>
        /// Calculates how many entries fit in a DB file
        /// </summary>
        /// <param name="file">DB filename</param>
        /// <param name="t">DB type</param>
        /// <returns>Integer representation of entries that can be stored</returns>
        public static int CalculateDBEntrys( string file, Type t )
        {
            // Assumes the file begins with a DBAHEADER.
            return CalculateDBEntrys( file, t, true );
        }

        /// <summary>
        /// Calculates how many entries fit in a DB file
        /// </summary>
        /// <param name="file">DB filename</param>
        /// <param name="t">DB type</param>
        /// <param name="includesHeader">true if the file starts with a DBA header</param>
        /// <returns>Integer representation of entries that can be stored</returns>
        public static int CalculateDBEntrys( string file, Type t, bool includesHeader )
        {
            // FileInfo.Length throws FileNotFoundException when the file does not exist.
            long size = new FileInfo( file ).Length;
            if ( includesHeader )
                size -= DBAHEADER.Size;
            long rest;
            // Marshal.SizeOf gives the unmanaged record size, the layout the native engine writes;
            // for example, 2,500 bytes after the header with a 100-byte record give 25 entries.
            size = Math.DivRem( size, Marshal.SizeOf( t ), out rest );

            // A remainder means the file does not hold whole records of type t, as with 2,550
            // bytes and 100-byte records, and raises WrongTypeException.
            if ( rest != 0 )
                throw new WrongTypeException( "Calculated DB size is not a multiple of " + t.Name + "`s size!", t );

            return (int)size;
        }

        #endregion

        #region Fix Resource Resolver
        public static void SetNativeDllResourceResolverFunction()
        {
        }
        #endregion

        #region Get directory of Infoman or infocash installation. Or even common!
        /// <summary>
        /// Attempts to find the main directory in which Infoman has been installed from the flags representing files that need to be contained therein.
        /// </summary>
        /// <param name="contains">The files that should be contained in the Infoman directory</param>
        /// <returns>The first directory that contains all required files</returns>
        public static string FindInfomanDirectory( InfomanRequiredFiles contains )
        {
            // Uses All, which includes network drives and version checks.
            return FindInfomanDirectory( contains, InfomanSearchOptions.All );
        }

        /// <summary>
        /// Attempts to find the main directory in which Infoman has been installed from the flags representing files that need to be contained therein.
        /// </summary>
        /// <param name="contains">The files that should be contained in the Infoman directory</param>
        /// <param name="searchOptions">Search options to apply</param>
        /// <returns>The first directory that contains all required files</returns>
        public static string FindInfomanDirectory( InfomanRequiredFiles contains, InfomanSearchOptions searchOptions )
        {
            // Folders within one drive are added in parallel, so the first result comes from the
            // earliest drive with a match, but among that drive's folders it is whichever finished
            // first, not the alphabetically first.
            string[] res = FindInfomanDirectorys( contains, searchOptions );
            if ( res != null && res.Length >= 1 )
                return res[0];
            // No match gives null.
            return null;
        }
        #endregion Get dir of Infoman

        #region Find ALL directorys matching given flags
        public static String[] FindInfomanDirectorys( InfomanRequiredFiles contains )
        {
            return FindInfomanDirectorys( contains, InfomanSearchOptions.All );
        }

        public static String[] FindInfomanDirectorys( InfomanRequiredFiles contains, InfomanSearchOptions searchOptions )
        {
            // Shared by the parallel workers below and only written inside the lock.
            List<String> ret = new List<String>();

            // seperate the flags into a list
            InfomanRequiredFiles[] fl = GetFlagList( contains );

            // go through all drives
            DriveInfo[] drives = DriveInfo.GetDrives();
            // Only the direct subfolders of each drive root are tested; the root itself and deeper
            // folders are never checked.
            foreach ( DriveInfo d in drives )
            {
                // Network drives are skipped unless SearchNetworkShares is set; other drive types
                // are always searched.
                if ( !searchOptions.HasFlag( InfomanSearchOptions.SearchNetworkShares ) &&
                    d.DriveType == DriveType.Network )
                    continue;

                // Skips drives whose root cannot be reached, such as a drive with no medium.
                if ( !Directory.Exists( d.Name ) )
                    continue;

                // get all directories in the drive's root
                String[] subdirs = Directory.GetDirectories( d.Name );
                // go through all the directories in parallel
                Parallel.For( 0, subdirs.Length, ( j ) => {
                    // default state is the dir is valid
                    Boolean dirvalid = true;

                    // go through all the flags
                    for ( int i = 0; i < fl.Length; i++ )
                    {
                        // get the filename
                        String fullfilename = InfomanRequiredFilesFileNameAttribute.GetFileName( fl[i] );
                        // A flag that names no file, as AnyNonInfomanDll, asks for none.
                        if ( fullfilename == null )
                            continue;
                        // combine current directory with the filename
                        fullfilename = Path.Combine( subdirs[j], fullfilename );
                        // determine if the file, or the folder for IsCommonDir, is contained in the directory
                        Boolean exists = File.Exists( fullfilename ) || Directory.Exists( fullfilename );

                        // if the file has a minimal version check it, else assume true
                        Boolean haveMinFileVersion = true;
                        // The && makes Matches, which reads the file's version information, run
                        // only for a file that exists.
                        if ( searchOptions.HasFlag( InfomanSearchOptions.CheckVersions ) )
                            haveMinFileVersion = exists && InfomanRequiredFilesMinVersionAttribute.Matches( fl[i], fullfilename );

                        // if the file is not contained in the directory or is not at least the minmum version set the directory to invalid and exit the loop
                        if ( !exists || !haveMinFileVersion )
                        {
                            // One missing or too old file rejects the folder and the remaining
                            // flags are not checked; with no flags at all the loop never runs and
                            // every folder is accepted.
                            dirvalid = false;
                            break;
                        }
                    }

                    // add the dir if valid
                    if ( dirvalid )
                        lock ( ret )
                            ret.Add( subdirs[j] );
                } );
            }
            // Returns null, not an empty array, when nothing matched.
            return ret.Count == 0 ? null : ret.ToArray();
        }
        #endregion
        /// <summary>
        /// Splits a flag combination into single-bit values by testing all 32 bits; AnyInfoman,
        /// bits 0 to 4 with value 31, becomes InfocashIni, InfomannInii, Explirt, InfoDBE and
        /// BrandDat, in that order.
        /// </summary>
        private static InfomanRequiredFiles[] GetFlagList( InfomanRequiredFiles flags )
        {
            List<InfomanRequiredFiles> ret = new List<InfomanRequiredFiles>();
            // cast to int. We know that all flags are ([1] | 2^n)
            int flagsIn = (int)flags;
            for ( int i = 0; i < 32; i++ )
            {
                if ( ( flagsIn >> i & 1 ) == 1 )
                    ret.Add( (InfomanRequiredFiles)( 1 << i ) );
            }
            return ret.ToArray();
        }
    }

    /// <summary>
    /// Extention methods!
    /// </summary>
    public static class InfomanToolBoxExtentions
    {
        /// <summary>
        /// Gets the length of a byte array interpreted as C string, eg. no \0 char included in length
        /// </summary>
        /// <param name="str">String to meassure</param>
        /// <returns>Length of string, -1 if overflow detected</returns>
        public static Int32 StrLen( this Byte[] str )
        {
            // Counts bytes up to the first zero: {65, 66, 0, 67} gives 2, a leading zero gives 0,
            // and an array with no zero, including an empty one, gives -1.
            Int32 ret = 0;
            for ( int i = 0; i < str.Length; i++ )
            {
                if ( str[i] == 0 )
                    return ret;
                ret++;
            }
            return -1;
        }

        /// <summary>
        /// Runs action on a single-threaded apartment thread: directly when the caller already is
        /// one, otherwise on a new thread that the caller waits for.
        /// </summary>
        internal static T RunInStatThreadIfNeeded<T>( this Func<T> action )
        {
            T res = default( T );
            // On this path an exception from action propagates unwrapped.
            if ( Thread.CurrentThread.GetApartmentState() == ApartmentState.STA )
                res = action();
            else
            {
                Exception ex = null;
                // res and ex are captured by the lambda, and after Join the caller sees the values
                // the thread wrote.
                Thread t = new Thread( new ThreadStart( () => {
                    try
                    {
                        res = action();
                    }
                    catch ( Exception thrown )
                    {
                        ex = thrown;
                    }
                } ) );
                t.SetApartmentState( ApartmentState.STA );
                // As a background thread it does not keep the process alive if the process exits
                // while the action runs.
                t.IsBackground = true;
                t.Name = "ManagedSTAThread";
                t.Start();
                // Blocks the calling thread until action returns, with no timeout.
                t.Join();

                // The original exception travels as InnerException, so on this path callers always
                // see InfomanException.
                if ( ex != null )
                    throw new InfomanException( "Thread threw an error!", ex );
            }
            return res;
        }
    }
}
