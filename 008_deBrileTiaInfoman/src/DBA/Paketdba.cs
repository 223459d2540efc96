/*
 * Static wrapper over the native parcel-service database that guards calls with one process-wide
 * initialized flag. Every public method except Init, ClearRecord and DatabaseIsInitialized first
 * runs CheckDatabaseInitialized and throws DBNotInitializedException while the flag is false. The
 * flag is set by Init when the native initializer returns 1, or by SetInitializedTrue, which
 * NativeDBManager calls when it skips native initialization. AlleLesen opens the database itself,
 * walks the occupied records by feeding each returned index back in as the next start, and closes
 * in a finally block. The other readers and writers leave opening and closing to the caller or to
 * the native side.
 */
using System;
using System.Collections.Generic;
using de.BrileTia.Infoman.Native.DBA;
using NativePaketdba = de.BrileTia.Infoman.Native.DBA.Paketdba;

namespace de.BrileTia.Infoman.DBA
{
    public static class Paketdba
    {
        /// <summary>
        /// Shared by all callers in the process; the shown code only ever sets it to true and never
        /// resets it.
        /// </summary>
        private static bool IsInitialized = false;

        public static List<Tuple<PAKETDIENST, int>> AlleLesen()
        {
            CheckDatabaseInitialized();
            // The handle returned by the open call is not kept; the finally block below closes the
            // database even if a native call throws mid-loop.
            NativePaketdba.NativeMethods.Paketdba_OpenDBA();
            try
            {
                PAKETDIENST pdienst;
                var liste = new List<Tuple<PAKETDIENST, int>>();
                // Starts at 0 and each result becomes the next start index; e.g. native results 3,
                // 7, then 0 give two entries, indexed 3 and 7.
                int index = 0;
                while (true)
                {
                    // Reset before each call so every read starts from a default record.
                    pdienst = default;
                    index = NativePaketdba.NativeMethods.Paketdba_NaechstenBelegtenPaketdiensteErmitteln(index, ref pdienst);
                    // Zero or a negative result ends the walk; that index is not added.
                    if (index <= 0)
                        break;
                    // Each record is paired with the index the native search returned for it, so
                    // callers can read or write it again by that number.
                    liste.Add(new Tuple<PAKETDIENST, int>(pdienst, index));
                }
                return liste;
            }
            finally
            {
                NativePaketdba.NativeMethods.Paketdba_CloseDBA();
            }
        }

        /// <summary>
        /// Does not check the initialized flag, so it works before Init.
        /// </summary>
        public static void ClearRecord(ref PAKETDIENST pd)
        {
            NativePaketdba.NativeMethods.Paketdba_ClearRecord(ref pd);
        }

        /// <summary>
        /// Schließt die Paketdienstsdatenbank.
        /// </summary>
        public static void CloseDBA()
        {
            CheckDatabaseInitialized();
            NativePaketdba.NativeMethods.Paketdba_CloseDBA();
        }

        public static bool DatabaseIsInitialized() => IsInitialized;

        /// <summary>
        /// Gibt die DBA-Version der Paketdienstsdatenbank wieder.
        /// </summary>
        public static int GetVersion()
        {
            CheckDatabaseInitialized();
            return NativePaketdba.NativeMethods.Paketdba_GetVersion();
        }

        /// <summary>
        /// Initialisiert die Paketdienstsdatenbank. 
        /// </summary>
        public unsafe static void Init(string fileName)
        {
            // The file name is handed to native code through a 260-byte buffer that is disposed
            // once the call returns.
            using (var str = new de.BrileTia.Core.PInvoke.CStringBuffer(fileName, 260))
            {
                // Only a native result of exactly 1 sets the flag; any other result leaves it
                // unchanged, so later calls keep throwing unless SetInitializedTrue ran.
                if (NativePaketdba.NativeMethods.Paketdba_Init((byte*)str) == 1)
                    IsInitialized = true;
            }
        }

        /// <summary>
        /// Ermittelt den ersten freien Satz in der Paketdienstsdatenbank.
        /// </summary>
        public static int LeerenPaketdienstErmitteln()
        {
            CheckDatabaseInitialized();
            return NativePaketdba.NativeMethods.Paketdba_LeerenPaketdienstErmitteln();
        }

        /// <summary>
        /// Liest den Record einer Stelle aus der Paketdienstsdatenbank.
        /// </summary>
        /// <exception cref="InfomanException"></exception>
        public static PAKETDIENST LeseRecord(int id)
        {
            CheckDatabaseInitialized();
            PAKETDIENST pdienst = default;
            // A false native result becomes an InfomanException with the localized resource text
            // instead of returning an empty record.
            if (!NativePaketdba.NativeMethods.Paketdba_LeseRecord(id, ref pdienst))
                throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
            return pdienst;
        }

        /// <summary>
        /// Löscht den Eintrag eines Paketdienstes.
        /// </summary>
        public static bool Loeschen(int iPDienstNummer)
        {
            CheckDatabaseInitialized();
            return NativePaketdba.NativeMethods.Paketdba_PaketdienstLoeschen(iPDienstNummer);
        }

        /// <summary>
        /// Ermittelt den nächsten belegten Record in der Paketdienstsdatenbank.
        /// </summary>
        public static int NaechstenBelegtenPaketdiensteErmitteln(int iStartNummer, out PAKETDIENST pd)
        {
            CheckDatabaseInitialized();
            // The native call needs a ref local; copying it to the out parameter afterwards
            // assigns pd on every path.
            PAKETDIENST localPd = default;

            var value = NativePaketdba.NativeMethods.Paketdba_NaechstenBelegtenPaketdiensteErmitteln(iStartNummer, ref localPd);
            pd = localPd;
            return value;
        }

        /// <summary>
        /// Öffnet die Paketdienstsdatenbank.
        /// </summary>
        public static IntPtr OpenDBA()
        {
            CheckDatabaseInitialized();
            return NativePaketdba.NativeMethods.Paketdba_OpenDBA();
        }

        /// <summary>
        /// Paketdienst bearbeiten (Name, Standardwert, Telefon)
        /// </summary>
        public static bool PaketdienstBearbeiten(int iPDienstNummer, string lpVersender, string lpStandardwert, string lpTelefon)
        {
            CheckDatabaseInitialized();
            return NativePaketdba.NativeMethods.Paketdba_PaketdienstBearbeiten(iPDienstNummer, lpVersender, lpStandardwert, lpTelefon);
        }

        /// <summary>
        /// OpenDBA, ReadRecord, CloseDBA ! in einem
        /// </summary>
        /// <exception cref="InfomanException"></exception>
        public static PAKETDIENST ReadRecord(IntPtr fh, int id)
        {
            CheckDatabaseInitialized();
            PAKETDIENST pdienst = default;
            // The handle fh is passed through unchanged and is supplied by the caller, e.g. from
            // OpenDBA.
            if (!NativePaketdba.NativeMethods.Paketdba_ReadRecord(fh, id, ref pdienst))
                throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
            return pdienst;
        }

        /// <summary>
        /// Absenden eines Einzelrecords inkl. öffnen, schliessen etc.
        /// </summary>
        public static bool SchreibeRecord(int id, PAKETDIENST pd)
        {
            CheckDatabaseInitialized();
            // pd is a copy taken when this method is called, so anything the native call writes
            // back into it does not reach the caller.
            return NativePaketdba.NativeMethods.Paketdba_SchreibeRecord(id, ref pd);
        }

        /// <summary>
        /// WriteRecord, OpenDBA und CloseDBA in einem. 
        /// Absenden eines Einzelrecords inkl. öffnen, schliesen etc.
        /// </summary>
        public static bool WriteRecord(IntPtr fh, int id, PAKETDIENST pd)
        {
            CheckDatabaseInitialized();
            return NativePaketdba.NativeMethods.Paketdba_WriteRecord(fh, id, ref pd);
        }

        /// <summary>
        /// Lets NativeDBManager mark the database usable without running the native initializer.
        /// </summary>
        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            // Checked on each guarded call, so a missing Init fails fast with the database name
            // instead of inside native code.
            if (!IsInitialized)
                throw new DBNotInitializedException(nameof(Paketdba));
        }
    }
}
