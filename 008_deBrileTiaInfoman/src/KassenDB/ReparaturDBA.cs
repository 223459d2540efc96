using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using de.BrileTia.Infoman.DBA;

namespace de.BrileTia.Infoman.KassenDB
{
    /// <summary>
    /// Repairs of a till or branch: one file per repair in the repair folder, found by its id
    /// (the file name, "R" + repair number).
    /// </summary>
    public static class ReparaturDBA
    {
        private const string Endung = ".REP";
        private static string Ordner;
        private static int KassenOderFilialNr;

        public static bool DatabaseIsInitialized() => Ordner != null;

        /// <param name="kassenOderFilialNr">number of the till or branch the new repairs come from</param>
        /// <param name="ordner">the repair folder; it is created when missing</param>
        public static void Init(int kassenOderFilialNr, string ordner)
        {
            Directory.CreateDirectory(ordner);
            Ordner = ordner;
            KassenOderFilialNr = kassenOderFilialNr;
        }

        /// <summary>
        /// Stores a new repair under the next free number.
        /// </summary>
        /// <returns>the repair number</returns>
        public static int WriteNew(REPARATUR rep)
        {
            CheckDatabaseInitialized();
            rep.lReparaturnummer = Ids().Select(Nummer).DefaultIfEmpty(0).Max() + 1;
            if (rep.lUrsprungsFiliale == 0)
                rep.lUrsprungsFiliale = KassenOderFilialNr;
            RecordFile.Write(DateiName(rep.lReparaturnummer), rep);
            return rep.lReparaturnummer;
        }

        /// <summary>
        /// Overwrites the existing repair <paramref name="nummer"/>.
        /// </summary>
        public static bool WriteExisting(int nummer, REPARATUR rep)
        {
            CheckDatabaseInitialized();
            if (!File.Exists(DateiName(nummer)))
                return false;
            rep.lReparaturnummer = nummer;
            RecordFile.Write(DateiName(nummer), rep);
            return true;
        }

        public static bool Delete(int nummer)
        {
            CheckDatabaseInitialized();
            if (!File.Exists(DateiName(nummer)))
                return false;
            File.Delete(DateiName(nummer));
            return true;
        }

        /// <summary>
        /// Notes on the repair that it was handed over to the supplier claim <paramref name="guid"/>.
        /// </summary>
        public static bool PutReklaLink(int nummer, int filiale, int kasse, int guid)
        {
            CheckDatabaseInitialized();
            if (!File.Exists(DateiName(nummer)))
                return false;
            var rep = RecordFile.Read<REPARATUR>(DateiName(nummer));
            rep.iLieferReklaFiliale = filiale;
            rep.lLieferReklaKasse = kasse;
            rep.lLieferReklaGuid = guid;
            RecordFile.Write(DateiName(nummer), rep);
            return true;
        }

        /// <summary>
        /// Starts a search over all repairs.
        /// </summary>
        /// <param name="gid">the first id, empty when there is none</param>
        /// <returns>the search handle for <see cref="FindNext"/> and <see cref="FindClose"/></returns>
        public static IntPtr FindFirst(out string gid)
        {
            CheckDatabaseInitialized();
            IEnumerator<string> ids = Ids().OrderBy(i => i).ToList().GetEnumerator();
            gid = ids.MoveNext() ? ids.Current : string.Empty;
            return GCHandle.ToIntPtr(GCHandle.Alloc(ids));
        }

        /// <param name="gid">the next id, empty when there is none</param>
        public static void FindNext(IntPtr handle, ref string gid)
        {
            var ids = (IEnumerator<string>)GCHandle.FromIntPtr(handle).Target;
            gid = ids.MoveNext() ? ids.Current : string.Empty;
        }

        public static void FindClose(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
                GCHandle.FromIntPtr(handle).Free();
        }

        /// <returns>handle of the repair <paramref name="gid"/> for <see cref="ReadREPARATUR"/></returns>
        public static IntPtr Open(string gid)
        {
            CheckDatabaseInitialized();
            return GCHandle.ToIntPtr(GCHandle.Alloc(Path.Combine(Ordner, gid + Endung)));
        }

        public static REPARATUR ReadREPARATUR(IntPtr handle) => RecordFile.Read<REPARATUR>((string)GCHandle.FromIntPtr(handle).Target);

        public static void Close(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
                GCHandle.FromIntPtr(handle).Free();
        }

        private static IEnumerable<string> Ids() => Directory.GetFiles(Ordner, "R*" + Endung).Select(Path.GetFileNameWithoutExtension);

        private static int Nummer(string gid) => int.TryParse(gid.Substring(1), out var n) ? n : 0;

        private static string DateiName(int nummer) => Path.Combine(Ordner, $"R{nummer:D8}{Endung}");

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (Ordner == null)
                throw new DBNotInitializedException(nameof(ReparaturDBA));
        }
    }
}
