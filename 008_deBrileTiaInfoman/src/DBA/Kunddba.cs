/*
 * Wraps a native customer record store behind static methods. Most of them first check a static
 * flag set by Init and throw DBNotInitializedException if it is not set, then call NativeMethods.
 * A failing native return becomes ReadRecordException, FileNotFoundException or FileLoadException,
 * and text comes back through StringBuilder buffers sized before the call. Customer block reads
 * and the block reads of the two nested search stores share one private generic ReadBlock. It can
 * open the store, copies a contiguous unmanaged buffer into a list of structs, and closes the
 * store again. Init must run before any method that checks the flag, and Open/Close pairs bracket
 * iteration and block I/O.
 */
using de.BrileTia.Core.PInvoke;
using de.BrileTia.DotNetCore;
using de.BrileTia.Infoman.Native.DBA.Kunddba;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    public static class Kunddba
    {
        /// <summary>
        /// Set only by Init or SetInitializedTrue and never reset here, so Close does not make
        /// later checks fail.
        /// </summary>
        private static bool IsInitialized;
        /// <summary>
        /// The native call fills a buffer of capacity 1024; a return of 0 means no address was
        /// produced and is thrown as ReadRecordException with the id. bKeinleertest is passed
        /// through unchanged, and the overload below passes false.
        /// </summary>
        public static string Adresse(int id, bool bKeinleertest)
        {
            CheckDatabaseInitialized();

            StringBuilder tmp_adr = new StringBuilder(1024);

            if( NativeMethods.KundenDBA_Adresse( id, tmp_adr, bKeinleertest ) == 0 )
            {
                throw new ReadRecordException(id );
            }

            return tmp_adr.ToString();
        }

        public static string Adresse(int id)
        {
            return Adresse(id, false);
        }



        /// <summary>
        /// Address and telephone prefix come back in two separate 1024-capacity buffers. On a 0
        /// return the method leaves by FileNotFoundException, so the out values are never assigned.
        /// </summary>
        public static void AdresseMitTelefon(int kundenid, out string adresse, out string sTelPrefix)
        {
            CheckDatabaseInitialized();

            StringBuilder ad = new StringBuilder(1024);
            StringBuilder tel = new StringBuilder(1024);

            if (NativeMethods.KundenDBA_AdresseMitTelefon(kundenid, ad, tel) == 0)
            {
                throw new FileNotFoundException();
            }
            
           
            adresse = ad.ToString();
            sTelPrefix = tel.ToString();
               
 
        }


        /// <summary>
        /// Fails early in managed code when the file is missing; the native call's result is not
        /// returned.
        /// </summary>
        public static void CheckConversionRequired(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("Not found!", filename);
            }

            NativeMethods.KundenDBA_CheckConversionRequired( filename );
        }

        /// <summary>
        /// No initialization check. The parameter goes by reference to the native clear, and the
        /// cleared record is handed back as the return value.
        /// </summary>
        public static KUNDE ClearKunde( KUNDE k )
        {
            NativeMethods.KundenDBA_ClearKunde( ref k );
            return k;
        }

        /// <summary>
        /// Neither checks nor clears IsInitialized, so Kunddba still counts as initialized after
        /// Close.
        /// </summary>
        public static void Close()
        {
            NativeMethods.KundenDBA_Close();
        }

        public static void CreateHeader( int anzahl, int version )
        {
            NativeMethods.KundenDBA_CreateHeader( anzahl, version );
        }

        public static bool DatabaseIsInitialized()
        {
            return IsInitialized;
        }


        public static int GetMAX()
        {
            CheckDatabaseInitialized();
            return NativeMethods.KundenDBA_GetMAX();
        }

        /// <summary>
        /// GetName and GetSize each make a full GetSizeAndName call and discard the half they do
        /// not need.
        /// </summary>
        public static string GetName()
        {
            int size;
            string name;
            GetSizeAndName(out size, out name);
            return name;
        }

        public static int GetSize()
        {
            int size;
            string name;
            GetSizeAndName(out size, out name);
            return size;
        }

        /// <summary>
        /// The name buffer holds 260 characters; iCount starts at 0 and is overwritten by the
        /// native call through ref.
        /// </summary>
        public static void GetSizeAndName( out int size, out string name )
        {
            CheckDatabaseInitialized();
            int iCount = 0;
            StringBuilder tmp_path = new StringBuilder(260);

            NativeMethods.KundenDBA_GetSizeAndName(ref iCount, tmp_path);

            size = iCount;
            name = tmp_path.ToString();
        }

        public static int GetVersion()
        {
            CheckDatabaseInitialized();
            return NativeMethods.KundenDBA_GetVersion();
        }

        /// <summary>
        /// A missing file throws before the flag is touched. The name is copied into a 260-capacity
        /// CStringBuffer that is disposed right after the call. The native outcome is not
        /// inspected, so the flag is set whenever the call returns without throwing.
        /// </summary>
        public static unsafe void Init( string filename )
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("Not found!", filename);
            }

            using( CStringBuffer filename_cs = new CStringBuffer( filename , 260 ) )
            {
                NativeMethods.KundenDBA_Init((byte*)filename_cs);
            }

            IsInitialized = true;
        }

        /// <summary>
        /// Purely managed, with no initialization check: true if any of the five fields is exactly
        /// "?".
        /// </summary>
        public static bool KundeHatFragezeichen( KUNDE k )
        {
            return k.vorname == "?" || k.name == "?" || k.strasse == "?" || k.postleitzahl == "?" || k.ort == "?";
        }

        /// <summary>
        /// bOFF is handed to the native test as is; the one-argument overload passes false.
        /// </summary>
        public static bool KundeIstLeer( KUNDE k, bool bOFF )
        {
            return NativeMethods.KundenDBA_KundeIstLeer( ref k, bOFF );
        }

        public static bool KundeIstLeer( KUNDE k )
        {
            return KundeIstLeer( k, false);
        }

        public static bool KundenerklaerungAusgeben(int id)
        {
            CheckDatabaseInitialized();
            return NativeMethods.KundenDBA_KundenerklaerungAusgeben(id);
        }

        public static bool KundenerklaerungSchonAusgegeben(int id)
        {
            CheckDatabaseInitialized();
            return NativeMethods.KundenDBA_KundenerklaerungSchonAusgegeben(id);
        }

        /// <summary>
        /// Unlike the two neighbouring Kundenerklaerung methods, this one does not check
        /// initialization.
        /// </summary>
        public static bool KundenerklaerungSetzenLoeschen( int id, bool bSetzen)
        {
            return NativeMethods.KundenDBA_KundenerklaerungSetzenLoeschen(id, bSetzen);
        }


        /// <summary>
        /// Starts from a new KUNDE, lets the native read fill it by ref, and throws
        /// ReadRecordException with the id when the native call reports false.
        /// </summary>
        public static KUNDE LeseKunde( int id )
        {
            CheckDatabaseInitialized();

            KUNDE tmp = new KUNDE();
            if( NativeMethods.KundenDBA_LeseKunde( id, ref tmp) == false )
            {
                throw new ReadRecordException(id);
            }

            return tmp;
        }

        public static bool LoescheKunde( int id )
        {
            CheckDatabaseInitialized();
            return NativeMethods.KundenDBA_LoescheKunde(id);
        }

        public static void MitAllenKunden( KUNDENMETHODE TuWas )
        {
            CheckDatabaseInitialized();
            NativeMethods.KundenDBA_MitAllenKunden( TuWas );
        }

        /// <summary>
        /// Managed loop over ids 1 through GetMAX inclusive; for example, GetMAX 3 reads 1, 2 and
        /// 3. If Open fails it returns silently without calling TuWas. A callback returning false
        /// stops the loop early. The finally block closes the store on a normal end, an early stop,
        /// or an exception from GetMAX or Read.
        /// </summary>
        public static void MitAllenKunden( Func<KUNDE, int, bool> TuWas)
        {
            if (!Open())
            {   
                return;
            }

            try
            {
                int iAnzahlKunden = GetMAX();
                for (int i = 1; i <= iAnzahlKunden; i++)
                {
                    KUNDE k = Read(i);
                    if (!TuWas(k, i))
                    {
                        return;
                    }
                }
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Unlike KUNDENMETHODE, the callback returns an int to the native loop.
        /// </summary>
        public static void MitAllenKundenRW( KUNDENCHANGEMETHODE TuWas )
        {
            CheckDatabaseInitialized();

            NativeMethods.KundenDBA_MitAllenKundenRW( TuWas );
        }

        public static int NeuerKunde()
        {
            CheckDatabaseInitialized();
            return NativeMethods.KundenDBA_NeuerKunde();
        }

        public static int NextFreeKunde()
        {
            CheckDatabaseInitialized();
            return NativeMethods.KundenDBA_NextFreeKunde();
        }

        /// <summary>
        /// No initialization check; it reports the native open result.
        /// </summary>
        public static bool Open()
        {
            return NativeMethods.KundenDBA_Open();
        }

        /// <summary>
        /// Same pattern as LeseKunde but through the native Read entry point; a false result
        /// becomes ReadRecordException.
        /// </summary>
        public static KUNDE Read(int id)
        {
            CheckDatabaseInitialized();

            KUNDE tmp = new KUNDE();

            if( NativeMethods.KundenDBA_Read( id, ref tmp ) == false )
            {
                throw new ReadRecordException(id);
            }
            return tmp;
        }

        /// <summary>
        /// Opens and closes the store around the read. The three-argument overload lets a caller
        /// who already holds the store open pass false.
        /// </summary>
        public static List<KUNDE> ReadBlock(int offset, int anzahl)
        {
            return ReadBlock<KUNDE>(
                () => Open(),
                () => Close(),
                (a, b, c) => NativeMethods.KundenDBA_ReadBlock(a, b, c),
                offset,
                anzahl,
                true
            );
        }

        public static List<KUNDE> ReadBlock(int offset, int anzahl, bool openAndClose)
        {
            return ReadBlock<KUNDE>(
                 () => Open(),
                 () => Close(),
                 (a, b, c) => NativeMethods.KundenDBA_ReadBlock(a, b, c),
                 offset,
                 anzahl,
                 openAndClose
             );
        }

        /// <summary>
        /// Reo and TeilReo skip the initialization check. TeilReo hands its two callbacks straight
        /// to the native reorganisation.
        /// </summary>
        public static void Reo()
        {
            NativeMethods.KundenDBA_Reo();
        }

        public static bool SchreibeImportKunde(int id, KUNDE k)
        {
            CheckDatabaseInitialized();
            return NativeMethods.KundenDBA_SchreibeImportKunde(id, ref k);
        }

        /// <summary>
        /// mitsuchdba is passed through; the two-argument overload uses true.
        /// </summary>
        public static bool SchreibeKunde(int id, KUNDE k, bool mitsuchdba)
        {
            CheckDatabaseInitialized();
            return NativeMethods.KundenDBA_SchreibeKunde(id, ref k, mitsuchdba);
        }

        public static bool SchreibeKunde(int id, KUNDE k)
        {
            return SchreibeKunde(id, k, true);
        }

        public static void TeilReo(Cdefs.SHOWLONGMETHODE pass1, Cdefs.SHOWLONGMETHODE pass2)
        {
            NativeMethods.KundenDBA_TeilReo(pass1, pass2);
        }

        /// <summary>
        /// Unlike SchreibeKunde, this does not check initialization.
        /// </summary>
        public static bool Write(int id, KUNDE k)
        {
            return NativeMethods.KundenDBA_Write(id, ref k);
        }

        /// <summary>
        /// Offset 0 passes the check here, while ReadBlock requires at least 1. A failed Open
        /// throws FileLoadException before any memory is allocated.
        /// </summary>
        public static void WriteBlock(int offset, List<KUNDE> kunden)
        {
            CheckDatabaseInitialized();
            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");
            
            // Open
            if (!Open())
                throw new FileLoadException();

            int anzahl = kunden.Count;
            // One contiguous buffer sized for all records. With three records of size S, they land
            // at byte offsets 0, S and 2S.
            System.IntPtr p = Marshal.AllocHGlobal(anzahl * KUNDE.Size);

            try
            {
                for (int ii = 0; ii < anzahl; ii++)
                {
                    // fDeleteOld is false because the freshly allocated memory holds no earlier
                    // structure to release.
                    Marshal.StructureToPtr(kunden[ii], p + ii * KUNDE.Size, false);
                }
                
                // The native write result is not inspected.
                NativeMethods.KundenDBA_WriteBlock(offset, p, anzahl);
            }
            finally
            {
                // Frees the buffer and closes the store even when marshaling or the native write
                // throws.
                Marshal.FreeHGlobal(p);
                Close();
            }
        }

        /// <summary>
        /// A separate native search store with its own Open/Close. Only its ReadBlock overloads
        /// check Kunddba's initialization flag, through the shared ReadBlock.
        /// </summary>
        public static class KundenSuch
        {
            public static void Close()
            {
                NativeMethods.KundenSuchDBA_Close();
            }

            public static bool Open()
            {
                return NativeMethods.KundenSuchDBA_Open();
            }

            /// <summary>
            /// The caller's k is the starting value passed by ref to the native read; the filled
            /// copy is returned, and false throws ReadRecordException.
            /// </summary>
            public static SUCHKUNDE Read( int id, SUCHKUNDE k )
            {
               
                if( NativeMethods.KundenSuchDBA_Read( id, ref k) == false )
                {
                    throw new ReadRecordException(id);
                }

                return k;
            }

            public static List<SUCHKUNDE> ReadBlock(int offset, int anzahl)
            {
                return Kunddba.ReadBlock<SUCHKUNDE>(
                   () => Open(),
                   () => Close(),
                   (a, b, c) => NativeMethods.KundenSuchDBA_ReadBlock(a, b, c),
                   offset,
                   anzahl,
                   true
               );
            }

            public static List<SUCHKUNDE> ReadBlock(int offset, int anzahl, bool openAndClose)
            {
                return Kunddba.ReadBlock<SUCHKUNDE>(
                   () => Open(),
                   () => Close(),
                   (a, b, c) => NativeMethods.KundenSuchDBA_ReadBlock(a, b, c),
                   offset,
                   anzahl,
                   openAndClose
               );
            }

            public static bool Write( int id, SUCHKUNDE k )
            {
                return NativeMethods.KundenSuchDBA_Write(id, ref k);
            }
        }

        /// <summary>
        /// Same pattern as KundenSuch over another native store; Read here always starts from a new
        /// SUCHKUNDBLZ.
        /// </summary>
        public static class KundenSuchBLZ
        {
            public static void Close()
            {
                NativeMethods.KundenBLZSuchDBA_Close();
            }

            public static bool Open()
            {
                return NativeMethods.KundenBLZSuchDBA_Open();
            }

            public static SUCHKUNDBLZ Read(int id)
            {
                SUCHKUNDBLZ tmp = new SUCHKUNDBLZ();
                if( NativeMethods.KundenBLZSuchDBA_Read( id , ref tmp) == false )
                {
                    throw new ReadRecordException(id);
                }
                return tmp;
            }

            public static List<SUCHKUNDBLZ> ReadBlock(int offset, int anzahl)
            {
                return Kunddba.ReadBlock<SUCHKUNDBLZ>(
                   () => Open(),
                   () => Close(),
                   (a, b, c) => NativeMethods.KundenBLZSuchDBA_ReadBlock(a, b, c),
                   offset,
                   anzahl,
                   true
               );
            }

            public static List<SUCHKUNDBLZ> ReadBlock(int offset, int anzahl, bool openAndClose)
            {
                return Kunddba.ReadBlock<SUCHKUNDBLZ>(
                   () => Open(),
                   () => Close(),
                   (a, b, c) => NativeMethods.KundenBLZSuchDBA_ReadBlock(a, b, c),
                   offset,
                   anzahl,
                   openAndClose
               );
            }

            public static bool Write(int id, SUCHKUNDBLZ k)
            {
                return NativeMethods.KundenBLZSuchDBA_Write(id, ref k);
            }
        }

        /// <summary>
        /// Both callbacks get the record by ref, so they can change the instance they are given.
        /// </summary>
        public delegate int KUNDENCHANGEMETHODE( int i, ref KUNDE k );
        public delegate void KUNDENMETHODE(int i, ref KUNDE k);

        /// <summary>
        /// Internal, so other classes in the assembly can apply the same guard.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
            {
                throw new DBNotInitializedException("Kunddba");
            }
        }

        /// <summary>
        /// Marks the store initialized without Init's file check or native call.
        /// </summary>
        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        /// <summary>
        /// Arguments are checked before anything is opened, so an ArgumentOutOfRangeException never
        /// leaves the store open. openFunc runs only when openAndClose is true, and a failure there
        /// throws FileLoadException before allocation.
        /// </summary>
        private static List<T> ReadBlock<T>(Func<bool> openFunc, Action closeFunc, Func<int, IntPtr, int, bool> readBlockFunc, int offset, int anzahl, bool openAndClose)
        {
            CheckDatabaseInitialized();
           
            if (offset < 1)
                throw new ArgumentOutOfRangeException("offset");

            if (anzahl < 0)
                throw new ArgumentOutOfRangeException("anzahl");

            if (openAndClose && !openFunc())
                throw new FileLoadException();

            // Anzahl der Bytes eines Datensatzes auslesen
            int recordLength = Marshal.SizeOf(typeof(T));
            List<T> tmpList = new List<T>();
            // With anzahl 4 and a record length of 100, this allocates 400 bytes, and the structs
            // are read from offsets 0, 100, 200 and 300.
            IntPtr p = Marshal.AllocHGlobal(anzahl * recordLength);

            try
            {
                // Block lesen
                if (!readBlockFunc(offset, p, anzahl))
                    throw new ReadRecordException(offset);

                // Aus Block die einzelnen Objekte bilden
                for (int ii = 0; ii < anzahl; ii++)
                {
                    // With anzahl 0 nothing is added, so the result is empty if the native read
                    // reports success.
                    T obj = (T)Marshal.PtrToStructure(p + (ii * recordLength), typeof(T));
                    tmpList.Add(obj);
                }
            }
            finally
            {
                // The buffer is always freed, but closeFunc runs only when this call did the
                // opening.
                Marshal.FreeHGlobal(p);
                if (openAndClose)
                {
                    closeFunc();
                }
            }
            return tmpList;
        }
    }
}
