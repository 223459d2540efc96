using System;
using System.Runtime.CompilerServices;
using System.Text;
using de.BrileTia.Core.PInvoke;
using static de.BrileTia.Infoman.Native.DBA.EANTeile;

namespace de.BrileTia.Infoman.DBA
{

    /// <summary>
    /// Enthält Methoden für das Verwalten von EAN-Codes in einer Datenbank
    /// </summary>
    public static class EANTeileDBA
    {
        public static bool AltesTeilLoeschen(int ident, out int musterid)
        {
            CheckDatabaseInitialized();

            int musteridExt = 0;
            var result = NativeMethods.EANTEILE_AltesTeilLoeschen(ident, ref musteridExt);
            musterid = musteridExt;
            return result;
        }
        static bool IsInitialized = false;

        public static bool DatabaseIsInitialized()
        {
            return IsInitialized;
        }

        public static void ClearEANTeil(ref EANTEIL teil)
        {
            NativeMethods.EANTEILE_ClearEANTeil(ref teil);
        }

        public static void Close()
        {
            CheckDatabaseInitialized();

            NativeMethods.EANTEILE_CloseDBA();
        }

        /// <summary>
        /// Auszeigern eines Teiles
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="teil"></param>
        /// <param name="musterid"></param>
        /// <returns></returns>
        public static bool EANTeilAuszeigern(int ident, ref EANTEIL teil, out int musterid)
        {
            CheckDatabaseInitialized();

            int musteridExt = 0;
            var result = NativeMethods.EANTEILE_EANTeilAuszeigern(ident, ref teil, ref musteridExt);
            musterid = musteridExt;
            return result;
        }

        /// <summary>
        /// Einzeigern eines einzelnen EAN Teil
        /// </summary>
        /// <param name="ident"></param>
        /// <returns></returns>
        public static bool EANTeilEinzeigern(int ident, ref EANTEIL e, out int musterid)
        {
            CheckDatabaseInitialized();

            int musteridExt = 0;
            var result = NativeMethods.EANTEILE_EANTeilEinzeigern(ident, ref e, ref musteridExt);
            musterid = musteridExt;
            return result;
        }

        /// <summary>
        /// Wandelt ein EAN-Teil in einen vollen EAN-String
        /// </summary>
        /// <param name="teil"></param>
        /// <returns></returns>
        public static string EANTeilZuEANString(ref EANTEIL teil)
        {
            StringBuilder str = new StringBuilder();
            str.Append(teil.eanlieferant.ToString().PadLeft(7, '0'));
            str.Append(teil.eanartikel.ToString().PadLeft(5, '0'));

            return EANData.EANVervollstaendigen(str.ToString());
        }

        /// <summary>
        /// Ermittelt die fortlaufende Nummer eines Identnr
        /// </summary>
        /// <returns></returns>
        public static int GetFilePosition(int identnummer)
        {
            return NativeMethods.EANTEILE_FilePos(identnummer);
        }

        /// <summary>
        /// Gibt den Name der EAN-Teile-Datenbank zurück
        /// </summary>
        /// <returns></returns>
        public static string GetName()
        {
            CheckDatabaseInitialized();

            int anzahl = 0;
            var name = new StringBuilder(260);
            NativeMethods.EANTEILE_GetSizeAndName(ref anzahl, name);
            return name.ToString();
        }
        /// <summary>
        /// Gibt die Größe der EAN-Teile-Datenbank zurück
        /// </summary>
        /// <returns></returns>
        public static int GetSize()
        {
            CheckDatabaseInitialized();

            int anzahl = 0;
            var name = new StringBuilder(260);
            NativeMethods.EANTEILE_GetSizeAndName(ref anzahl, name);
            return anzahl;
        }

        /// <summary>
        /// Gibt Anzahl und Name der EAN-Teile-Datenbank zurück
        /// </summary>
        /// <param name="anzahl"></param>
        /// <param name="name"></param>
        public static void GetSizeAndName(out int anzahl, out string name)
        {
            CheckDatabaseInitialized();

            int anzahlExt = 0;
            var nameExt = new StringBuilder(260);
            NativeMethods.EANTEILE_GetSizeAndName(ref anzahlExt, nameExt);
            anzahl = anzahlExt;
            name = nameExt.ToString();
        }





        /// <summary>
        /// Liefert die Versionsnummer der aktuellen EAN-Teile-Datenbank zurück.
        /// </summary>
        public static int GetVersion()
        {
            CheckDatabaseInitialized();

            return NativeMethods.EANTEILE_Version();
        }

        /// <summary>
        /// Prüfe ob ein Teil gültig ist
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="teil"></param>
        /// <returns></returns>
        public static bool GueltigesEANTeil(int ident, EANTEIL teil)
        {
            CheckDatabaseInitialized();

            return NativeMethods.EANTEILE_GueltigesEANTeil(ident, ref teil);
        }

        public static unsafe void Init(int anzahl, string name)
        {
            using (var allocNative = new CStringBuffer(name, 260))
                NativeMethods.EANTEILE_Init(anzahl, allocNative);
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized) throw new DBNotInitializedException("EANTeileDBA");
        }

        /// <summary>
        /// Lese die Daten aus Record zurück
        /// </summary>
        /// <param name="ident">Satzposition</param>
        /// <exception cref="ReadRecordException"/>
        public static EANTEIL LeseEANTeil(int ident)
        {
            CheckDatabaseInitialized();

            var teil = new EANTEIL();

            if (!NativeMethods.EANTEILE_LeseEANTeil(ident, ref teil))
                throw new ReadRecordException(ident);

            return teil;
        }

        /// <summary>
        /// Kennzeichnet (ungleich Sperre) je einen EAN-Code als in Bearbeitung.
        /// Dann sperrt man den EAN-Code nicht etwa gegen andere Zugriffe sondern
        /// will sagen, dass man genau diesen EAN-Code bearbeitet und die zu ändernden
        /// Werte in die Datenbank schreiben möchte.
        /// </summary>
        /// <param name="ident"></param>
        /// <returns></returns>
        public static bool LockEANTeil(int ident)
        {
            CheckDatabaseInitialized();

            return NativeMethods.EANTEILE_LockEANTeil(ident);
        }

        public static IntPtr Open()
        {
            CheckDatabaseInitialized();


            return NativeMethods.EANTEILE_OpenDBA();
        }
        /// <summary>
        /// Ruft einen Eintrag auf und sperrt ihn dann für konkurrierende Zugriffe.
        /// </summary>
        /// <param name="ident">Zu lesende Identnummer</param>
        /// <returns>Daten</returns>
        /// <exception cref="ReadRecordException"/>
        public static EANTEIL ReadEANTeil(int ident)
        {
            CheckDatabaseInitialized();

            var teil = new EANTEIL();

            if (!NativeMethods.EANTEILE_ReadEANTeil(ident, ref teil))
                throw new ReadRecordException(ident);

            return teil;
        }

        /// <summary>
        /// Prüft ob sich der gesuchte Ident in der Kette wiederfindet
        /// </summary>
        /// <param name="kettenende"></param>
        /// <param name="suchIdent"></param>
        /// <returns></returns>
        public static bool TeilIstInKette(int kettenende, int suchIdent)
        {
            CheckDatabaseInitialized();

            return NativeMethods.EANTEILE_TeilIstInKette(kettenende, suchIdent);
        }

        /// <summary>
        /// Ermöglicht den Schreibzugriff für andere Nutzer.
        /// </summary>
        /// <param name="ident"></param>
        /// <returns></returns>
        public static bool UnlockEANTeil(int ident)
        {
            CheckDatabaseInitialized();
            return NativeMethods.EANTEILE_UnlockEANTeil(ident);
        }

        /// <summary>
        /// Schreibe die Daten in Record zurück
        /// </summary>
        /// <param name="ident">Satzposition</param>
        /// <param name="teil">Zu schreibende Daten</param>
        /// <returns>False bei Fehler</returns>
        public static bool WriteEANTeil(int ident, EANTEIL teil)
        {
            CheckDatabaseInitialized();
            return NativeMethods.EANTEILE_WriteEANTeil(ident, ref teil);
        }

        internal static void SetInitializedTrue() => IsInitialized = true;
    }

}
