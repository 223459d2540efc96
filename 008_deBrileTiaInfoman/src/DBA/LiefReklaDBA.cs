using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Supplier claims: one file per claim in the claims folder, named by its glob string
    /// (branch, till and number of the claim).
    /// </summary>
    public static class LiefReklaDBA
    {
        private const string Endung = ".LRK";
        private static string Ordner;

        public static bool DatabaseIsInitialized() => Ordner != null;

        /// <param name="ordner">the claims folder; it is created when missing</param>
        public static void Init(string ordner)
        {
            Directory.CreateDirectory(ordner);
            Ordner = ordner;
        }

        /// <summary>
        /// Name of the picture file of a goods group (front or back side) in the claims folder.
        /// </summary>
        public static string CreateBilderFileName(bool vorderseite, string name)
        {
            CheckDatabaseInitialized();
            return Path.Combine(Ordner, name + (vorderseite ? "_V" : "_R") + ".jpg");
        }

        /// <summary>
        /// Reserves the next claim number.
        /// </summary>
        /// <param name="glob">the glob string of the new claim, to be passed to <see cref="SchreibeLieferantenReklamation"/></param>
        /// <param name="anlegen">true: the claim file is written at once (empty claim)</param>
        /// <returns>the number (guid) of the new claim</returns>
        public static int NeueLieferantenReklamation(int filiale, int kasse, out string glob, bool anlegen)
        {
            CheckDatabaseInitialized();
            int guid = Directory.GetFiles(Ordner, "*" + Endung).Select(f => GuidOf(Path.GetFileNameWithoutExtension(f))).DefaultIfEmpty(0).Max() + 1;
            glob = $"{filiale:D3}{kasse:D2}{guid:D6}";
            if (anlegen)
                RecordFile.Write(DateiName(glob), new LIEFREKLA { lGuid = guid, lKasse = kasse, angenommen_in_filiale = (short)filiale });
            return guid;
        }

        public static bool SchreibeLieferantenReklamation(string glob, LIEFREKLA rekla)
        {
            CheckDatabaseInitialized();
            try
            {
                if (rekla.lGuid == 0)
                    rekla.lGuid = GuidOf(glob);
                RecordFile.Write(DateiName(glob), rekla);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Links claim <paramref name="guid"/> of branch <paramref name="filiale"/> to the till repair <paramref name="reparaturnummer"/>.
        /// </summary>
        public static bool SetKassenreparaturnummer(int kassenreparaturnummer, int filiale, int reparaturnummer, int guid)
        {
            CheckDatabaseInitialized();
            var file = Directory.GetFiles(Ordner, $"{filiale:D3}??{guid:D6}{Endung}").FirstOrDefault();
            if (file == null)
                return false;
            var rekla = RecordFile.Read<LIEFREKLA>(file);
            rekla.lKassenreparaturnummer = reparaturnummer;
            RecordFile.Write(file, rekla);
            return true;
        }

        internal static void SetInitializedTrue()
        {
            Ordner = Ordner ?? string.Empty;
        }

        private static string DateiName(string glob) => Path.Combine(Ordner, glob + Endung);

        private static int GuidOf(string glob) => glob.Length >= 6 && int.TryParse(glob.Substring(glob.Length - 6), out var g) ? g : 0;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (Ordner == null)
                throw new DBNotInitializedException(nameof(LiefReklaDBA));
        }

        /// <summary>
        /// All claims of the claims folder, ordered by number (the newest last), as the claim editor lists them.
        /// </summary>
        /// <returns>glob string and record of each claim</returns>
        public static List<Tuple<string, LIEFREKLA>> AlleLesen()
        {
            CheckDatabaseInitialized();
            return Directory.GetFiles(Ordner, "*" + Endung).OrderBy(f => GuidOf(Path.GetFileNameWithoutExtension(f)))
                .Select(f => Tuple.Create(Path.GetFileNameWithoutExtension(f), RecordFile.Read<LIEFREKLA>(f))).ToList();
        }
    }
}
