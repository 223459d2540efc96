/*
 * Static wrappers over a native supplier store, a second store Abgleich with the same API and its
 * own flag, and a List class over a native lookup list. Init returns the native success value and
 * sets the flag only on success. InitAll initializes Abgleich with the same file name only after
 * the main Init succeeded. Records are reached either by record number (LeseRecord,
 * SchreibeRecord, LoescheRecord) or through the IntPtr returned by OpenDBA (ReadRecord,
 * WriteRecord). Failed reads throw InfomanException with a localized text, and a failed Adresse
 * returns null.
 */
using de.BrileTia.Core.PInvoke;
using de.BrileTia.DotNetCore;
using de.BrileTia.Infoman.Native.DBA.LieferantenDBA;
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace de.BrileTia.Infoman.DBA
{
    public static class LieferantenDBA
    {
        /// <summary>
        /// Set by a successful Init or by SetInitializedTrue, and never cleared, not even by
        /// CloseDBA.
        /// </summary>
        private static bool IsInitialized;

        /// <summary>
        /// Only a native return of exactly 1 counts as success; the text buffer holds 256
        /// characters. Any other value returns null.
        /// </summary>
        public static string Adresse(int lieferantenid, LIEFERANT_ADRESSEN adresstype)
        {
            CheckDatabaseInitialized();
            
            StringBuilder tmp_add = new StringBuilder(256);

            if (NativeMethods.LieferantenDBA_Adresse(lieferantenid, adresstype, tmp_add) == 1)
                return tmp_add.ToString();
            else
                return null;
        }

        /// <summary>
        /// No initialization check; the caller's variable is changed through ref.
        /// </summary>
        public static void ClearRecord( ref LIEFERANT li )
        {
            NativeMethods.LieferantenDBA_ClearRecord( ref li );
        }

        public static void CloseDBA()
        {
            NativeMethods.LieferantenDBA_CloseDBA();
        }

        public static bool DatabaseIsInitialized()
        {
            return IsInitialized;
        }
      
        /// <summary>
        /// The name goes through a 260-capacity CStringBuffer that is disposed before the flag is
        /// updated. A false result leaves the flag as it was, so an earlier success still counts.
        /// </summary>
        public static unsafe bool Init( string fileName )
        {
            bool returnValue;
            using (CStringBuffer lpFileName = new CStringBuffer(fileName, 260))
            {
                returnValue = NativeMethods.LieferantenDBA_Init((byte*)lpFileName);
            }
            if (returnValue)
            {
                IsInitialized = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Abgleich.Init's result is discarded, and nothing signals a failed main Init.
        /// </summary>
        public static void InitAll(string filename)
        {
            if (Init(filename))
            {
                Abgleich.Init(filename);
            }

        }

        /// <summary>
        /// Addresses a record by number alone, unlike ReadRecord, which needs a handle from
        /// OpenDBA.
        /// </summary>
        public static LIEFERANT LeseRecord(int record)
        {
            CheckDatabaseInitialized();
            LIEFERANT ret = new LIEFERANT();
            if( NativeMethods.LieferantenDBA_LeseRecord( record, ref ret ) == false )
            {
                throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
            }
            return ret;
        }
 
        public static bool LoescheRecord(int record)
        {
            CheckDatabaseInitialized();
            return NativeMethods.LieferantenDBA_LoescheRecord(record);
        }
    
        public static IntPtr OpenDBA()
        {
            CheckDatabaseInitialized();
            return NativeMethods.LieferantenDBA_OpenDBA();
        }

        /// <summary>
        /// f is the handle from OpenDBA; a false native result throws InfomanException.
        /// </summary>
        public static LIEFERANT ReadRecord(IntPtr f, int id)
        {
            CheckDatabaseInitialized();
            LIEFERANT ret = new LIEFERANT();
            if( NativeMethods.LieferantenDBA_ReadRecord( f, id, ref ret ) == false )
            {
                throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
            }

            return ret;
        }

        public static bool SchreibeRecord( int record, LIEFERANT lpr )
        {
            CheckDatabaseInitialized();
            return NativeMethods.LieferantenDBA_SchreibeRecord(record, ref lpr);
        }

        public static bool WriteRecord(IntPtr f , int id, LIEFERANT lpr )
        {
            CheckDatabaseInitialized();
            return NativeMethods.LieferantenDBA_WriteRecord(f, id, ref lpr);
        }

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
                throw new DBNotInitializedException("LieferantenDBA");
        }

        /// <summary>
        /// Has its own IsInitialized, separate from the outer flag. Here CloseDBA requires
        /// initialization, while the outer CloseDBA and this ClearRecord do not.
        /// </summary>
        public static class Abgleich
        {
            private static bool IsInitialized;

            public static string Adresse(int lieferantenid, LIEFERANT_ADRESSEN adresstype)
            {
                CheckDatabaseInitialized();

                StringBuilder tmp_add = new StringBuilder(256);

                if (NativeMethods.LieferantenAbgleichDBA_Adresse(lieferantenid, adresstype, tmp_add) == 1)
                    return tmp_add.ToString();
                else
                    return null;
            }

            public static void ClearRecord( ref LIEFERANT l )
            {
                NativeMethods.LieferantenAbgleichDBA_ClearRecord(ref l);
            }

            public static void CloseDBA()
            {
                CheckDatabaseInitialized();
                NativeMethods.LieferantenAbgleichDBA_CloseDBA(); 
            }

            public static bool DatabaseIsInitialized()
            {
                return IsInitialized;
            }

            /// <summary>
            /// Same pattern as the outer Init, but it only sets this class's flag.
            /// </summary>
            public static unsafe bool Init( string filename )
            {
                bool returnValue;
                using (CStringBuffer lpFileName = new CStringBuffer(filename, 260))
                {
                    returnValue = NativeMethods.LieferantenAbgleichDBA_Init((byte*)lpFileName);
                }
                if (returnValue)
                {
                    IsInitialized = true;
                }
                return returnValue;
                
            }

            public static LIEFERANT LeseRecord( int id )
            {
                CheckDatabaseInitialized();
                LIEFERANT retVal = new LIEFERANT();
                if( NativeMethods.LieferantenAbgleichDBA_LeseRecord( id, ref retVal ) == false )
                {
                    throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
                }
                return retVal;
            }

            public static bool LoescheRecord(int record)
            {
                CheckDatabaseInitialized();
                return NativeMethods.LieferantenAbgleichDBA_LoescheRecord(record);

            }

            public static IntPtr OpenDBA()
            {
                CheckDatabaseInitialized();
                return NativeMethods.LieferantenAbgleichDBA_OpenDBA();
            }

            public static LIEFERANT ReadRecord(IntPtr f, int id)
            {
                CheckDatabaseInitialized();
                LIEFERANT retVal = new LIEFERANT();
                if( NativeMethods.LieferantenAbgleichDBA_ReadRecord( f, id, ref retVal ) == false )
                {
                    throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
                }
                return retVal;
            }

            public static bool SchreibeRecord(int record, LIEFERANT lpr)
            {
                CheckDatabaseInitialized();
                return NativeMethods.LieferantenAbgleichDBA_SchreibeRecord(record, ref lpr);
            }

            public static bool WriteRecord(IntPtr f, int id, LIEFERANT lpr)
            {
                CheckDatabaseInitialized();
                return NativeMethods.LieferantenAbgleichDBA_WriteRecord(f, id, ref lpr);
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private static void CheckDatabaseInitialized()
            {
                if (!IsInitialized)
                    throw new DBNotInitializedException("Abgleich");
            }
        }

        /// <summary>
        /// IsCreated gates Find. Create uses the outer LieferantenDBA initialization check, since
        /// this class defines none of its own.
        /// </summary>
        public static class List
        {
            private static bool IsCreated;
            public static bool Create()
            {
                CheckDatabaseInitialized();
                bool bOk = NativeMethods.LieferantenDBA_List_Create();
                if (bOk)
                {
                    IsCreated = true;
                }
                return bOk;
            }

            /// <summary>
            /// lpVReferenz seeds a buffer of initial capacity 32. iRecord may be changed by the
            /// native call through ref, and lpVReferenz is overwritten only when Find succeeds.
            /// </summary>
            public static bool Find(ref int iRecord, ref string lpVReferenz)
            {
                if (!IsCreated)
                {
                    throw new InvalidOperationException(InfomanToolBox.GetResourceString("dbListNotCreated"));
                }
                
                StringBuilder tmp_lp = new StringBuilder(lpVReferenz, 32);
                bool bOk = NativeMethods.LieferantenDBA_List_Find(ref iRecord, tmp_lp);
                if (bOk)
                {
                    lpVReferenz = tmp_lp.ToString();
                }
                return bOk;
            }

            /// <summary>
            /// Frees the list without checking IsCreated, and resets the flag so Find throws until
            /// Create runs again.
            /// </summary>
            public static void Free()
            {
                NativeMethods.LieferantenDBA_List_Free();
                IsCreated = false;
            }
        }
    }
}
