/*
 * Wraps the native selection-text database. Init sets a static flag on success, and SchreibeNeu
 * and LeseListe throw DBNotInitializedException while it is unset. LeseListe scans every record
 * and collects the texts of one list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using de.BrileTia.Core.PInvoke;
using NativeAuswahlDba = de.BrileTia.Infoman.Native.DBA.AuswahlDba.NativeMethods;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// The selection texts (predefined texts per <see cref="AUSWAHLLISTE"/>).
    /// </summary>
    public static class AuswahlDba
    {
        private static bool IsInitialized;

        public static bool DatabaseIsInitialized() => IsInitialized;

        public static unsafe void Init(string file)
        {
            using (var buffer = new CStringBuffer(file, 260))
            {
                IsInitialized = NativeAuswahlDba.AUSWAHLDBA_Init((byte*)buffer) == 1;
            }
        }

        /// <summary>
        /// Appends <paramref name="eintrag"/>.
        /// </summary>
        /// <returns>the number of the new entry, 0 or less on failure</returns>
        public static int SchreibeNeu(AUSWAHLDATEI eintrag)
        {
            CheckDatabaseInitialized();
            return NativeAuswahlDba.AUSWAHLDBA_SchreibeNeu(ref eintrag);
        }

        /// <summary>
        /// All texts of the list <paramref name="liste"/>.
        /// </summary>
        public static List<string> LeseListe(AUSWAHLLISTE liste)
        {
            CheckDatabaseInitialized();
            var result = new List<string>();
            int size = NativeAuswahlDba.AUSWAHLDBA_GetSize();
            // Record numbers run from 1 to size inclusive; a size of 0 or less gives an empty
            // list.
            for (int i = 1; i <= size; i++)
            {
                AUSWAHLDATEI a = default;
                // Records that fail to read, belong to another list or have an empty text are
                // skipped, and duplicates are kept in record order. Example: with size 3, record 1
                // in the list with "A", record 2 unreadable and record 3 in the list with "", the
                // result is ["A"].
                if (NativeAuswahlDba.AUSWAHLDBA_Lese(i, ref a) && a.iSatzArt == liste && !string.IsNullOrEmpty(a.sDatensatz))
                    result.Add(a.sDatensatz);
            }
            return result;
        }

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized()
        {
            if (!IsInitialized)
                throw new DBNotInitializedException(nameof(AuswahlDba));
        }
    }
}
