using System;
using System.IO;
using de.BrileTia.Infoman.DBA;

namespace de.BrileTia.Infoman.KassenDB
{
    /// <summary>
    /// Global data of the tills: every change of a customer or repair is written as a file into the
    /// exchange folder, from where the other tills and the back office take it over.
    /// </summary>
    public static class GlobalDataDba
    {
        private static string AustauschPfad;
        private static int Kasse;
        private static int FilialID;
        private static KasseOnlineStatus IstOnline;

        public static bool DatabaseIsInitialized() => AustauschPfad != null;

        public static void Init(int kasse, int filialID, string austauschPfad, KasseOnlineStatus istOnline)
        {
            Directory.CreateDirectory(austauschPfad);
            Kasse = kasse;
            FilialID = filialID;
            AustauschPfad = austauschPfad;
            IstOnline = istOnline;
        }

        /// <summary>
        /// Global data are exchanged when they are switched on and the till is not online only for lack of internet access.
        /// </summary>
        public static bool IsGlobaleDataEnabled(bool globaleDatenAktiv, KasseOnlineStatus istOnline)
            => globaleDatenAktiv && istOnline != KasseOnlineStatus.OnlineWeilKeinInternetZugriff;

        /// <returns>the first free customer number from <paramref name="min"/> to <paramref name="max"/>, -1 if there is none</returns>
        public static int SucheFreieKundennummerImKnrBereich(int min, int max)
        {
            int anzahl = Kunddba.GetMAX();
            for (int knr = Math.Max(min, 1); knr <= max; knr++)
            {
                if (knr > anzahl || (Kunddba.Read(knr).flags & KUNDE_FLAGS.KUNDE_BENUTZT) == 0)
                    return knr;
            }
            return -1;
        }

        /// <summary>
        /// Hands a new or changed customer of this till's number range on to the other tills.
        /// </summary>
        public static bool AddOrChangeKunde(KUNDE kunde, int knr, int min, int max, string messageString, string messageName, bool istNeu, int lfdNr)
        {
            if (knr < min || knr > max)
                return false;
            var satz = new GLOBALDATAKUNDE { lKundennummer = knr, lMin = min, lMax = max, kunde = kunde };
            return Schreibe(GLOBDAT_TYP.KUNDE, istNeu ? GLOBDAT_ACTION.ADD : GLOBDAT_ACTION.CHANGE, lfdNr, satz);
        }

        public static bool AddOrChangeReparatur(REPARATUR rep, bool istNeu, int lfdNr)
            => Schreibe(GLOBDAT_TYP.REPARATUR, istNeu ? GLOBDAT_ACTION.ADD : GLOBDAT_ACTION.CHANGE, lfdNr, rep);

        public static bool DeleteReparatur(int reparaturnummer, int lfdNr)
            => Schreibe(GLOBDAT_TYP.REPARATUR, GLOBDAT_ACTION.DELETE, lfdNr, new REPARATUR { lReparaturnummer = reparaturnummer });

        /// <summary>
        /// Exchange file "K{till}_{running number}_{type}_{action}.GLD" holding the record.
        /// </summary>
        private static bool Schreibe<T>(GLOBDAT_TYP typ, GLOBDAT_ACTION aktion, int lfdNr, T satz) where T : struct
        {
            if (AustauschPfad == null)
                throw new DBNotInitializedException(nameof(GlobalDataDba));
            try
            {
                RecordFile.Write(Path.Combine(AustauschPfad, $"K{Kasse:D3}_{lfdNr:D8}_{typ}_{aktion}.GLD"), satz);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
