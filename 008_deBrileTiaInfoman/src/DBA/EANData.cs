using System;
using System.Runtime.CompilerServices;
using System.Text;
using de.BrileTia.Core.PInvoke;
using de.BrileTia.Infoman.Native.DBA;
using static de.BrileTia.Infoman.Native.DBA.EANData;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Enthält Methoden zum Bearbeiten von EAN-Codes
    /// </summary>
    public static class EANData
    {

        /// <summary>
        /// Diese Funktion bearbeitet einen EAN-Code.
        /// Wenn es sich um einen gültigen EAN-Code handelt, wird dieser vervollständigt
        /// und zurückgegeben.
        /// Wenn der Code ungültig ist oder die Bearbeitung aus einem anderen Grund nicht
        /// möglich ist, wird NULL zurückgegeben.
        /// </summary>
        /// <param name="eancode"></param>
        /// <returns></returns>
        public static string EANVervollstaendigen(string eancode)
        {
            var str = new StringBuilder(eancode, 32);
            var result = NativeMethods.EANDATA_EAN_Vervollstaendigen(str);
            return result == false ? null : str.ToString();
        }

        /// <summary>
        /// Diese Funktion bearbeitet einen EAN-Code, dem Sie zunächst nur die ersten
        /// 11 Zeichen zu übergeben.
        /// Die Funktion berechnet die Prüfziffer und gibt den um die Prüfziffer vervollständigten String zurück.
        /// </summary>
        /// <returns></returns>
        public static string EANKomplettierenbeiUPC(string upccode)
        {
            var str = new StringBuilder(upccode, 32);
            if (NativeMethods.EANDATA_EAN_KomplettierenbeiUPC(str) == false)
                return null;

            return str.ToString();
        }

        /// <summary>
        /// Ermittelt, ob eine vollständige EAN-Nr. gültig ist
        /// </summary>
        /// <param name="eancode"></param>
        /// <returns></returns>
        public static bool EANIstOk(string eancode)
        {
            return NativeMethods.EANDATA_EAN_Ist_OK(eancode);
        }

        /// <summary>
        /// Initialisiere Datenbank
        /// </summary>
        /// <param name="fname">EANDATA Dateiname</param>
        public static unsafe void Init(string fname)
        {
            using (var filename = new CStringBuffer(fname, 260))
            {
                NativeMethods.EANDATA_Init(filename);
            }
            IsInitialized = true;
        }
        static bool IsInitialized = false;

        public static bool DatabaseIsInitialized()
        {
            return IsInitialized;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized) throw new DBNotInitializedException("EANData");
        }


        public static void CloseFile(IntPtr handle)
        {
            NativeMethods.EANDATA_CloseFile(handle);
        }

        /// <summary>
        /// Diese Funktion löscht die Zuordnung einer Artikelnummer zu einem EAN-Code.
        /// Wenn die EAN bisher nicht vorhanden ist, kehrt die Funktion mit FALSE zurück.
        /// </summary>
        /// <param name="eanid"></param>
        /// <param name="artikelid"></param>
        /// <returns></returns>
        public static bool DeleteArtikelNummer(string eanid, int artikelid)
        {
            CheckDatabaseInitialized();

            return NativeMethods.EANDATA_DeleteArtikelNummer(eanid, artikelid);
        }

        /// <summary>
        /// Diese Funktion ermittelt aus einem EAN-String die Artikelnummer.
        /// Der EAN-String kann int oder char sein.
        /// Wenn bereits eine Zuordnung für den EAN-String vorhanden ist, wird die entsprechende Artikelnummer
        /// zurückgegeben.
        /// Wenn der EAN-String bislang noch nicht vorhanden ist, wird der EAN- wenn gewünscht,
        /// als neue EAN angelegt und die Artikelnummer zurückgegeben, der jedoch keinem Artikel zugeordnet ist.
        /// (Die Zuordnung kann dann mit SetArtikelNummer geschehen.)
        /// Wenn die EAN nicht vorhanden ist und nicht angelegt wird, wird (-2) zurückgegeben.
        /// Wenn ein Fehler beim Bearbeiten aufgetreten ist, wird negative Artikelnummer zurückgegeben.
        /// </summary>
        /// <param name="eanid"></param>
        /// <param name="anlegen"></param>
        /// <returns></returns>
        public static int GetArtikelNummer(string eanid, bool anlegen)
        {
            CheckDatabaseInitialized();

            return NativeMethods.EANDATA_GetArtikelNummer(eanid, anlegen);
        }

        /// <summary>
        /// Diese Funktion gibt den letzten mit SetLastEANData() übergebenen
        /// EAN-String wieder.
        /// Die Funktion kann in zwei verschiedenen Varianden verwendet werden:
        /// Mit getidentViaEan=FALSE wird der EAN-String zurückgegeben.
        /// Mit getidentViaEan=TRUE wird statt dessen die Artikelnummer des von der EAN bezeichneten
        /// Artikels in der Artikeldatenbank ermittelt und zurückgegeben.
        /// Wenn der ergänzend gewünschte Artikel in der Datenbank nicht gefunden wird, liefert
        /// die Funktion negative Artikelnummer.
        /// </summary>
        /// <param name="eanid">EAN Wert</param>
        /// <param name="anlegen">Nicht vorhanden anlegen</param>
        /// <param name="getidentViaEan">getidentViaEan=TRUE wird statt dessen die Artikelnummer des von der EAN bezeichneten Artikels in der Artikeldatenbank ermittelt und zurückgegeben</param>
        /// <returns></returns>
        public static int GetLastEANData(string eanid, bool anlegen, bool getidentViaEan)
        {
            CheckDatabaseInitialized();

            return NativeMethods.EANDATA_GetLastEANData(eanid, anlegen, getidentViaEan);
        }

        /// <summary>
        /// Diese Funktion ermittelt aus einem EAN-String die Musterid.
        /// Der EAN-String kann int oder char sein.
        /// Wenn bereits eine Zuordnung für den EAN-String vorhanden ist, wird die entsprechende Musterid zurückgegeben.
        /// Wenn der EAN-String bislang noch nicht vorhanden ist, wird der EAN- wenn gewünscht, als neue EAN angelegt und die Musterid 0 zurückgegeben.
        /// Wenn die EAN nicht vorhanden ist und nicht angelegt wird, wird (-2) zurückgegeben.
        /// Wenn ein Fehler beim Bearbeiten aufgetreten ist, wird negative Artikelnummer zurückgegeben.
        ///
        /// Wird GetArtikelNummer() aufgerufen, wird die Musterid auf 0 gesetzt, da der EAN-String einer anderen Musterid zugeordnet sein könnte!
        /// </summary>
        /// <param name="eanid">EAN Wert</param>
        /// <param name="anlegen">Nicht vorhanden anlegen</param>
        /// <returns></returns>
        public static int GetLastMusterID(string eanid, bool anlegen)
        {
            CheckDatabaseInitialized();

            return NativeMethods.EANDATA_GetLastMusterID(eanid, anlegen);
        }

        /// <summary>
        /// Ermittelt die Lieferantennummer aus dem Dateinamen der Datenbank.
        /// Ist der Lieferant nicht am Dateinamen zu erkennen, wird -1 zurückgegeben.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static int GetLieferantFromFileName(string filename)
        {
            return NativeMethods.EANDATA_GetLieferantFromFileName(filename);
        }

        public static int GetVersion()
        {
            return NativeMethods.EANDATA_GetVersion();
        }

        /// <summary>
        /// Ordnet einer EAN die Artikelnummer zu. Die EAN selbst kann als int oder char[] übergeben werden.
        /// Wird der Parameter anlegen auf TRUE gesetzt, wird eine EAN auch angelegt,
        /// wenn der Schlüssel bislang die Zuordnung fehlt.
        /// Die Funktion liefert TRUE wenn die Bearbeitung gelungen ist,
        /// FALSE, wenn noch keine EAN im Datenbestand vorliegt, und der Eintrag somit nicht
        /// aktualisiert werden kann.
        /// </summary>
        /// <param name="eanid"></param>
        /// <param name="artikelid"></param>
        /// <param name="anlegen"></param>
        /// <returns></returns>
        public static bool SetArtikelNummer(string eanid, int artikelid, bool anlegen)
        {
            return NativeMethods.EANDATA_SetArtikelNummer(eanid, artikelid, anlegen);
        }



        /// <summary>
        /// Diese Funktion ordnet einer EAN eine Artikelnummer zu.
        /// Wird der Parameter anlegen auf TRUE gesetzt, wird eine EAN auch angelegt, wenn der Schlüssel bislang die Zuordnung fehlt.
        /// Die Funktion liefert TRUE wenn die Bearbeitung gelungen ist, FALSE, wenn noch keine EAN im Datenbestand vorliegt,
        /// und der Eintrag somit nicht aktualisiert werden kann.
        /// </summary>
        /// <param name="eanid"></param>
        /// <param name="artikelid"></param>
        /// <param name="anlegen"></param>
        /// <returns></returns>
        public static bool SetArtikelNummerOhneMusterID(string eanid, int artikelid, bool anlegen)
        {
            CheckDatabaseInitialized();

            return NativeMethods.EANDATA_SetArtikelNummerOhneMusterID(eanid, artikelid, anlegen);
        }
        /// <summary>
        /// Diese Funktion setzt den EAN-String, der als letzter von GetLastEANData() zurückgegeben wird.
        /// Wenn die gewünschte EAN in der Datenbank vorliegt, wird dieser Wert zurückgegeben. Bei einer
        /// unbekannten EAN kann diese angelegt und zugeordnet, ohne Artikel auch nur ohne EAN angelegt werden.
        /// Ausserdem kann eine Musterid als Informationsquelle für das Anlegen angegeben werden.
        /// </summary>
        /// <param name="eanid"></param>
        /// <param name="muserid"></param>
        /// <param name="artikelid"></param>
        /// <param name="anlegen"></param>
        /// <returns></returns>
        public static bool SetLastEANData(string eanid, int muserid, int artikelid, bool anlegen)
        {
            CheckDatabaseInitialized();
            return NativeMethods.EANDATA_SetLastEANData(eanid, muserid, artikelid, anlegen);
        }

        /// <summary>
        /// Setzt die Musterid, die als letzte von GetLastMusterID() zurückgegeben wird.
        /// Wenn die gewünschte EAN nicht in der Datenbank vorliegt, und der Parameter anlegen auf TRUE gesetzt wird,
        /// wird eine neue EAN angelegt.
        /// </summary>
        /// <param name="eanid"></param>
        /// <param name="musterid"></param>
        /// <param name="anlegen"></param>
        /// <returns></returns>
        public static bool SetLastMusterID(string eanid, int musterid, bool anlegen)
        {
            return NativeMethods.EANDATA_SetLastMusterID(eanid, musterid, anlegen);
        }

        /// <summary>
        /// Diese Funktion testet einen EAN-String ob es beim Einlesen von Eingabedateien einen Fehler geben wird und nicht.
        /// </summary>
        /// <param name="eanid"></param>
        /// <param name="teste_upc"></param>
        public static bool IstCodeOk(string eanid, bool teste_upc)
        {
            return NativeMethods.EANDATA_IstCodeOK(eanid, teste_upc);
        }

        /// <summary>
        /// Diese Funktion öffnet eine Datei für die Informationen gespeichert werden sollen.
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="createit"></param>
        /// <returns></returns>
        public static IntPtr OpenFile(string sFileName, bool createit)
        {
            return NativeMethods.EANDATA_OpenFile(sFileName, createit);
        }


        /// <summary>
        /// Diese Funktion versucht aus einem übergebenen EAN-String den Artikelanteil zu extrahieren.
        /// </summary>
        /// <param name="eanid"></param>
        /// <param name="pruefen"></param>
        /// <returns></returns>
        public static int SeparateArtikel(string eanid, bool pruefen)
        {
            return NativeMethods.EANDATA_SeparateArtikel(eanid, pruefen);
        }

        /// <summary>
        /// Diese Funktion versucht aus einem übergebenen EAN-String den Lieferantenanteil zu extrahieren.
        /// </summary>
        /// <param name="eanid"></param>
        /// <param name="pruefen">Prüfung ob Lieferant gültig ist</param>
        /// <returns></returns>
        public static int SeparateLieferant(string eanid, bool pruefen)
        {
            return NativeMethods.EANDATA_SeparateLieferant(eanid, pruefen);
        }

        /// <summary>
        /// Löscht die Musteridents.
        /// </summary>
        /// <returns></returns>
        public static bool LoescheMusterIdents()
        {
            return NativeMethods.EANDATA_LoescheMusterIdents();
        }

        /// <summary>
        /// gibt den nächsten Eintrag zurück der den Suchkriterien entspricht
        /// </summary>
        /// <param name="searchHandle"></param>
        /// <returns></returns>
        public static string FindNext(IntPtr searchHandle)
        {
            CheckDatabaseInitialized();
            var str = new StringBuilder(260);
            return NativeMethods.EANDATA_FindNext(searchHandle, str) == false ? null : str.ToString();

        }
        /// <summary>
        /// Sucht nach Dateinamen.
        /// Die Funktion öffnet eine Ergebnismenge zurück, die dann mit FindNext, zeilenweise ausgelesen wird
        /// </summary>
        /// <param name="filename">Es kann hier auch mit den normalen Joker (*,?) gearbeitet werden.</param>
        /// <returns></returns>
        public static IntPtr FindFirst(string filename)
        {
            CheckDatabaseInitialized();
            return NativeMethods.EANDATA_FindFirst(filename);
        }
        /// <summary>
        /// Schließt die Ergebnismenge der FindFirst Funktion
        /// </summary>
        /// <param name="searchHandle"></param>
        // schließt die von FindFirst geöffnete Ergebnismenge
        public static void FindClose(IntPtr searchHandle)
        {
            NativeMethods.EANDATA_FindClose(searchHandle);
        }

        internal static void SetInitializedTrue() => IsInitialized = true;
    }

}
