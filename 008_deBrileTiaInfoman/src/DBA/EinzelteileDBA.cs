/*
 * A static wrapper over native database functions for single-part records (EINZELTEIL) and the
 * movement, sale and value-change records that act on them. Most methods first call
 * CheckDatabaseInitialized, which throws until Init or SetInitializedTrue has set the shared
 * IsInitialized flag. They then hand their arguments by ref to a NativeMethods function and return
 * its result. Callers that work on the file directly get a handle from OeffneDatenbank and close
 * it afterwards, usually in a finally block. ReadBlock bypasses the native record functions and
 * reads fixed-size records from that handle.
 */
using de.BrileTia.Core.PInvoke;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.Native.DBA.Einzelteil;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Holds no per-instance state; the only shared state is the IsInitialized flag, so every
    /// caller in the process sees the same initialization status.
    /// </summary>
    public static class EinzelteileDBA
    {
        #region Fields

        /// <summary>
        /// Set to true by Init or SetInitializedTrue and never reset in this class; checked by
        /// CheckDatabaseInitialized.
        /// </summary>
        private static bool IsInitialized;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// The record is a by-value parameter here, so the native function works on the method's
        /// own copy; AddETtoKUNDKette takes ref instead.
        /// </summary>
        public static bool AddETtoARTKette(int ident, EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_AddETtoARTKette(ident, ref e);
        }

        public static bool AddETtoBEZKette(int ident, EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_AddETtoBEZKette(ident, ref e);
        }

        /// <summary>
        /// Because e is passed by ref, the caller's variable holds whatever the native call leaves
        /// in it; EinzelteilZuKundeHinzufuegen writes that same variable back afterwards.
        /// </summary>
        public static bool AddETtoKUNDKette(int ident, ref EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_AddETtoKUNDKette(ident, ref e);
        }

        public static bool AltesTeilLoescen(int ident)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_AltesTeilLoeschen(ident);
        }

        /// <summary>
        /// No initialization check; the native function clears the local copy, which is then
        /// returned, so callers must use the return value.
        /// </summary>
        public static EINZELTEIL ClearEinzelteil(EINZELTEIL e)
        {
            NativeMethods.DATABASE_ClearEinzelteil(ref e);
            return e;
        }

        /// <summary>
        /// Neither this method nor ErweitereDatenbank checks initialization; the callback delegate
        /// is passed straight to the native function.
        /// </summary>
        public static bool CreateDatenbank(Cdefs.SHOWLONGMETHODE anzeigeproc)
        {
            return NativeMethods.DATABASE_CreateDatenbank(anzeigeproc);
        }

        public static bool DatabaseIsInitialized()
        {
            return IsInitialized;
        }

        /// <summary>
        /// The Einzelteil_ist_ predicates do no initialization check and return the native
        /// function's verdict on the record's state; only this one takes the record by ref.
        /// </summary>
        public static bool Einzelteil_ist_benutzt(ref EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_benutzt(ref et);
        }

        public static bool Einzelteil_ist_EAN_codiert(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_EAN_codiert(ref et);
        }

        public static bool Einzelteil_ist_EANMENGENTEIL(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_EANMENGENTEIL(ref et);
        }

        public static bool Einzelteil_ist_kein_EANMENGENTEIL(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_kein_EANMENGENTEIL(ref et);
        }

        public static bool Einzelteil_ist_keine_Menge(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_keine_Menge(ref et);
        }

        public static bool Einzelteil_ist_keine_Retoure(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_keine_Retoure(ref et);
        }

        public static bool Einzelteil_ist_Menge(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_Menge(ref et);
        }

        public static bool Einzelteil_ist_nicht_benutzt(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_nicht_benutzt(ref et);
        }

        public static bool Einzelteil_ist_nicht_EAN_codiert(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_nicht_EAN_codiert(ref et);
        }

        public static bool Einzelteil_ist_nicht_verkauft(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_nicht_verkauft(ref et);
        }

        public static bool Einzelteil_ist_Retoure(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_Retoure(ref et);
        }

        public static bool Einzelteil_ist_verkauft(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_Einzelteil_ist_verkauft(ref et);
        }

        /// <summary>
        /// Unlike EinzelteilEinzeigern, this takes no ident and passes the record by value.
        /// </summary>
        public static bool EinzelteilAuszeigern(EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilAuszeigern(ref e);
        }

        public static bool EinzelteilEinzeigern(int ident, ref EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilEinzeigern(ident, ref e);
        }

        /// <summary>
        /// This and the following movement methods pass an ET_BEWEGUNGSSATZ to the native function
        /// after the initialization check and return its success flag.
        /// </summary>
        public static bool EinzelteilInventarisieren(ET_BEWEGUNGSSATZ lpeb)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilInventarisieren(ref lpeb);
        }

        public static bool EinzelteilMengeAendern(ET_BEWEGUNGSSATZ lpeb)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilMengeAendern(ref lpeb);
        }

        public static bool EinzelteilMengeSetzen(ET_BEWEGUNGSSATZ lpeb)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilMengeSetzen(ref lpeb);
        }

        public static bool EinzelteilPreisanpassungAnArtikel(int ident)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilPreisanpassungAnArtikel(ident);
        }

        /// <summary>
        /// echtloeschen is forwarded unchanged to the native function together with the movement
        /// record.
        /// </summary>
        public static bool EinzelteilRetournieren(ET_BEWEGUNGSSATZ lpeb, bool echtloeschen)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilRetournieren(ref lpeb, echtloeschen);
        }

        public static bool EinzelteilUmlagern(ET_BEWEGUNGSSATZ lpeb)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilUmlagern(ref lpeb);
        }

        public static bool EinzelteilUmtauschen(ET_BEWEGUNGSSATZ lpeb, int uhrzeit)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilUmtauschen(ref lpeb, uhrzeit);
        }

        /// <summary>
        /// The DateTime is converted through the project's Datum type and then narrowed to short
        /// before it reaches the native parameter.
        /// </summary>
        public static bool EinzelteilUmtauschen(ET_BEWEGUNGSSATZ lpeb, DateTime uhrzeit)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilUmtauschen(ref lpeb, (short)(Datum)uhrzeit);
        }

        public static bool EinzelteilVerkaufen(ET_VERKAUFSSATZ lpev)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilVerkaufen(ref lpev);
        }

        public static bool EinzelteilWertAendern(ET_WERTAENDERSATZ lpew)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_EinzelteilWertAendern(ref lpew);
        }

        /// <summary>
        /// Verknüpft das Artikelteil (Identnummer) mit dem genannten Kunden (Kundennummer).
        /// </summary>
        /// <param name="IdentnummerNeu">Artikelnummer</param>
        /// <param name="Kundennummer">Kundennummer</param>
        public static void EinzelteilZuKundeHinzufuegen(int IdentnummerNeu, int Kundennummer)
        {
            // Both numbers must be at least 1; zero or negative values throw before the database
            // is opened.
            if (IdentnummerNeu < 1)
            {
                throw new ArgumentOutOfRangeException("IdentnummerNeu");
            }
            if (Kundennummer < 1)
            {
                throw new ArgumentOutOfRangeException("Kundennummer");
            }
            // A zero handle means the open failed; the exception is thrown before the try block,
            // so SchliesseDatenbank is not called in that case.
            if (OeffneDatenbank() == IntPtr.Zero)
            {
                throw new FileLoadException();
            }
            // The finally block closes the database on success and on every exception thrown by
            // the steps below.
            try
            {
                // ReadEinzelteil throws InfomanException if the record cannot be read, which still
                // reaches the finally block.
                EINZELTEIL einzelteilNeu = ReadEinzelteil(IdentnummerNeu);
                // Only the ET_VERKAUFT bit is tested by masking, so a record with that bit and
                // other flags set still counts as sold.
                if ((einzelteilNeu.flags & EINZELTEIL_FLAGS_Short.ET_VERKAUFT) == EINZELTEIL_FLAGS_Short.ET_VERKAUFT)
                {
                    // A nonzero knr means the part already belongs to a customer, so it is first
                    // removed from that customer's chain; with knr 0 the removal is skipped.
                    if (einzelteilNeu.knr != 0 && (!RemoveETfromKUNDKette(ref einzelteilNeu)))
                    {
                        throw new InfomanException();
                    }
                    // knr is changed before AddETtoKUNDKette, so the record handed to the chain
                    // functions already carries the new customer number.
                    einzelteilNeu.knr = Kundennummer;
                    if (!AddETtoKUNDKette(IdentnummerNeu, ref einzelteilNeu))
                    {
                        throw new InfomanException();
                    }
                    // Persists the updated record; no earlier step is undone when this or the
                    // chain addition fails.
                    if (!WriteEinzelteil(IdentnummerNeu, einzelteilNeu))
                    {
                        throw new InfomanException();
                    }
                }
                else
                {
                    // Unsold parts cannot be assigned; the exception carries the record as read.
                    throw new PartNotSoldException("not sold!", einzelteilNeu);
                }
            }
            finally
            {
                SchliesseDatenbank();
            }
        }

        public static bool ErweitereDatenbank(Cdefs.SHOWLONGMETHODE anzeigeproc, int von, int bis)
        {
            return NativeMethods.DATABASE_ErweitereDatenbank(anzeigeproc, von, bis);
        }

        /// <summary>
        /// Datensatz an der entsprechenden File-Position
        /// </summary>
        /// <param name="ident"></param>
        /// <returns></returns>
        public static int FilePosition(int ident)
        {
            // Returns the native file position for the ident after the initialization check.
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_FilePos(ident);
        }

        /// <summary>
        /// Einzelteil holen und in einem Struktur-Wert übergeben.
        /// </summary>
        /// <param name="ident">ID des Einzelteils</param>
        /// <returns>das Einzelteil; bei Fehler wird eine ReadRecordException geworfen</returns>
        public static EINZELTEIL GetEinzelteil(int ident)
        {
            // No initialization check; a false return from the native read becomes a
            // ReadRecordException carrying the ident.
            EINZELTEIL res = new EINZELTEIL();
            if (!NativeMethods.DATABASE_GetEinzelteil(ident, ref res))
            {
                throw new ReadRecordException(ident);
            }
            return res;
        }

        public static int GetMenge(EINZELTEIL et)
        {
            return NativeMethods.DATABASE_GetMenge(ref et);
        }

        public static string GetName()
        {
            // GetName and GetSize each make a full native query and discard the other result.
            GetSizeAndName(out var anzahl, out var name);
            return name;
        }

        public static int GetSize()
        {
            GetSizeAndName(out var anzahl, out var name);
            return anzahl;
        }

        /// <summary>
        /// The native function fills both the count and the name; the name buffer has a capacity of
        /// 260 characters.
        /// </summary>
        public static void GetSizeAndName(out int anzahl, out string name)
        {
            CheckDatabaseInitialized();
            anzahl = default(int);
            var sb = new StringBuilder(260);
            NativeMethods.DATABASE_GetSizeAndName(ref anzahl, sb);
            name = sb.ToString();
        }

        public static bool GueltigesEinzelteil(int ident, EINZELTEIL et)
        {
            return NativeMethods.DATABASE_GueltigesEinzelteil(ident, ref et);
        }

        public static void Init(int anzahl, string name)
        {
            // The name is copied into a 260-byte native buffer whose pointer is passed to
            // DATABASE_Init; the buffer is disposed once the call returns.
            using (var pname = new CStringBuffer(name, 260))
            {
                unsafe
                {
                    NativeMethods.DATABASE_Init(anzahl, (byte*)pname);
                }
            }

            // The flag is set only after the native call returns without throwing; its outcome is
            // not inspected.
            IsInitialized = true;
        }

        /// <summary>
        /// Checks initialization and throws a plain Exception on a failed read, whereas
        /// ReadEinzelteil does neither check and throws InfomanException with the same resource
        /// text.
        /// </summary>
        public static EINZELTEIL LeseEinzelteil(int ident)
        {
            CheckDatabaseInitialized();

            EINZELTEIL e = new EINZELTEIL();

            if (!NativeMethods.DATABASE_LeseEinzelteil(ident, ref e))
            {
                throw new Exception(InfomanToolBox.GetResourceString("einzelteilNichtGelesen"));
            }

            return e;
        }

        /// <summary>
        /// Locks the record by ident; UnlockEinzelteil is the matching release.
        /// </summary>
        public static bool LockEinzelteil(int ident)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_LockEinzelteil(ident);
        }

        public static int NeuesTeil(EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_NeuesTeil(ref e);
        }

        public static int NeuesTeilMitID(int ident, EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_NeuesTeilMitID(ident, ref e);
        }

        /// <summary>
        /// Returns the native file handle; callers in this class treat IntPtr.Zero as failure and
        /// close with SchliesseDatenbank.
        /// </summary>
        public static System.IntPtr OeffneDatenbank()
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_OeffneDatenbank();
        }

        public static List<EINZELTEIL> ReadBlock(int offset, int anzahl)
        {
            // A failed open throws InfomanException before the try block, so no close is
            // attempted.
            var file = OeffneDatenbank();
            if (file == IntPtr.Zero)
            {
                throw new InfomanException(InfomanToolBox.GetResourceString("dbOeffnenNichtMoeglich"));
            }

            try
            {
                return ReadBlock(file, offset, anzahl);
            }
            finally
            {
                SchliesseDatenbank();
            }
        }

        /// <summary>
        /// Expects a handle already opened with OeffneDatenbank and does not close it.
        /// </summary>
        public static List<EINZELTEIL> ReadBlock(IntPtr file, int offset, int anzahl)
        {
            CheckDatabaseInitialized();
            // ownsHandle is false, so disposing the FileStream leaves the native handle open for
            // the native side to close.
            using (var fileStream = new FileStream(new SafeFileHandle(file, false), FileAccess.Read))
            {
                // Records follow the header back to back; offset 3 starts at DBAHEADER.Size + 3 *
                // EINZELTEIL.Size bytes.
                fileStream.Position = DBAHEADER.Size + EINZELTEIL.Size * offset;
                var buffer = new byte[EINZELTEIL.Size];
                var result = new List<EINZELTEIL>();
                // With anzahl zero or negative the loop never runs and an empty list is returned.
                for (int i = 0; i < anzahl; i++)
                {
                    // A short read, such as at end of file, ends the loop, so fewer than anzahl
                    // records can be returned.
                    if (fileStream.Read(buffer, 0, EINZELTEIL.Size) != EINZELTEIL.Size)
                    {
                        break;
                    }
                    // The buffer is pinned so PtrToStructure reads from a fixed address; it is
                    // reused for every record, which works because each one is marshalled before
                    // the next read.
                    var h = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                    try
                    {
                        EINZELTEIL part = (EINZELTEIL)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(EINZELTEIL));
                        result.Add(part);
                    }
                    finally
                    {
                        h.Free();
                    }
                }
                return result;
            }
        }

        public static DBAHEADER ReadDBAHeader(IntPtr file)
        {
            DBAHEADER lpdbah = new DBAHEADER();
            // The native return value is ignored, so on failure the default header is returned.
            // There is no initialization check.
            NativeMethods.DATABASE_ReadDBAHeader(file, ref lpdbah);
            return lpdbah;
        }

        /// <summary>
        /// Opening checks initialization, but the close calls the native function directly and so
        /// skips that check.
        /// </summary>
        public static DBAHEADER ReadDBAHeader()
        {
            var file = OeffneDatenbank();
            try
            {
                return ReadDBAHeader(file);
            }
            finally
            {
                NativeMethods.DATABASE_SchliesseDatenbank();
            }
        }

        public static EINZELTEIL ReadEinzelteil(int ident)
        {
            EINZELTEIL res = new EINZELTEIL();
            if (!NativeMethods.DATABASE_ReadEinzelteil(ident, ref res))
            {
                throw new InfomanException(InfomanToolBox.GetResourceString("einzelteilNichtGelesen"));
            }
            return res;
        }

        public static bool RemoveETfromARTKette(EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_RemoveETfromARTKette(ref e);
        }

        public static bool RemoveETfromBEZKette(ref EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_RemoveETfromBEZKette(ref e);
        }

        public static bool RemoveETfromKUNDKette(ref EINZELTEIL e)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_RemoveETfromKUNDKette(ref e);
        }

        public static void SchliesseDatenbank()
        {
            CheckDatabaseInitialized();

            NativeMethods.DATABASE_SchliesseDatenbank();
        }

        public static bool UnlockEinzelteil(int ident)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_UnlockEinzelteil(ident);
        }

        public static int Version()
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_Version();
        }

        public static void WriteDBAHeader(IntPtr file, DBAHEADER lpdbah)
        {
            NativeMethods.DATABASE_WriteDBAHeader(file, ref lpdbah);
        }

        /// <summary>
        /// Same open, write and direct native close pattern as the parameterless ReadDBAHeader.
        /// </summary>
        public static void WriteDBAHeader(DBAHEADER lpdbah)
        {
            var file = OeffneDatenbank();
            try
            {
                WriteDBAHeader(file, lpdbah);
            }
            finally
            {
                NativeMethods.DATABASE_SchliesseDatenbank();
            }
        }

        /// <summary>
        /// Writes the record under the given ident and returns the native success flag.
        /// </summary>
        public static bool WriteEinzelteil(int ident, EINZELTEIL et)
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_WriteEinzelteil(ident, ref et);
        }
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Sets the flag without calling DATABASE_Init, so later calls assume the native side is
        /// already set up.
        /// </summary>
        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        #endregion Internal Methods

        #region Private Methods
        /// <summary>
        /// Throws DBNotInitializedException naming this class whenever IsInitialized is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
            {
                throw new DBNotInitializedException(nameof(EinzelteileDBA));
            }
        }

        /// <summary>
        /// Returns the native free ident number after the initialization check.
        /// </summary>
        private static int FreieIdentNummer()
        {
            CheckDatabaseInitialized();

            return NativeMethods.DATABASE_FreieIdentnummer();
        }

        #endregion Private Methods
    }
}
