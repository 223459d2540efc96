using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace de.BrileTia.Infoman.DBA
{
    public static partial class LiefReklaDBA
    {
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
