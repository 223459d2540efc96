/*
 * Wraps the native feature list engine, which keeps one DBA file per MERKMALTYPE. Init passes the
 * size and path to the engine and keeps a ready flag per type. Every other call checks that flag,
 * then forwards the type and entry number to the matching native function. Entries are numbered
 * from 1. MitAllenMerkmalen opens the file, reads entries 1 to size in order and closes it again,
 * and ReadComplete is built on it. SetInitializedTrue sets every flag without calling the engine.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using de.BrileTia.Core.PInvoke;
using de.BrileTia.Infoman.Native.MMLib;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// The feature lists (articles, goods groups, colours, sizes, suppliers, branches, salespersons ...),
    /// one DBA file per <see cref="MERKMALTYPE"/>.
    /// </summary>
    public static class Mmlib
    {
        /// <summary>
        /// Indexed by the enum value of the type, so it needs MAX + 1 slots; a type never
        /// initialized stays false and makes every checked call throw.
        /// </summary>
        private static readonly bool[] IsInitialized = new bool[(int)MERKMALTYPE.MAX + 1];

        public static bool DatabaseIsInitialized(MERKMALTYPE typ) => IsInitialized[(int)typ];

        public static unsafe void Init(MERKMALTYPE typ, int size, string file)
        {
            using (var buffer = new CStringBuffer(file, 260))
            {
                // The engine answers 1 on success; any other value leaves this type unusable.
                IsInitialized[(int)typ] = NativeMethods.MMLIB_Init(typ, size, (byte*)buffer) == 1;
            }
        }

        public static IntPtr OeffneDatenbank(MERKMALTYPE typ)
        {
            CheckDatabaseInitialized(typ);
            return NativeMethods.MMLIB_OeffneDatenbank(typ);
        }

        public static void SchliesseDatenbank(MERKMALTYPE typ)
        {
            CheckDatabaseInitialized(typ);
            NativeMethods.MMLIB_SchliesseDatenbank(typ);
        }

        public static int GetSize(MERKMALTYPE typ)
        {
            CheckDatabaseInitialized(typ);
            return NativeMethods.MMLIB_GetSize(typ);
        }

        /// <exception cref="ReadRecordException">the entry could not be read</exception>
        public static MERKMAL LeseMerkmal(MERKMALTYPE typ, int nr)
        {
            CheckDatabaseInitialized(typ);
            MERKMAL m = default;
            if (!NativeMethods.MMLIB_LeseMerkmal(typ, nr, ref m))
                throw new ReadRecordException(nr);
            return m;
        }

        public static bool SchreibeMerkmal(MERKMALTYPE typ, int nr, MERKMAL m)
        {
            CheckDatabaseInitialized(typ);
            return NativeMethods.MMLIB_SchreibeMerkmal(typ, nr, ref m);
        }

        /// <summary>
        /// Writes <paramref name="m"/> to the first free entry.
        /// </summary>
        /// <returns>the number of the new entry, 0 or less if none is free</returns>
        public static int MerkmalAnlegen(MERKMALTYPE typ, MERKMAL m)
        {
            CheckDatabaseInitialized(typ);
            return NativeMethods.MMLIB_MerkmalAnlegen(typ, ref m);
        }

        public static bool MerkmalLoeschen(MERKMALTYPE typ, int nr)
        {
            CheckDatabaseInitialized(typ);
            return NativeMethods.MMLIB_MerkmalLoeschen(typ, nr);
        }

        /// <returns>the first used entry with the short text <paramref name="kurztext"/> and its number, null if there is none</returns>
        public static Tuple<MERKMAL, int> SucheMerkmalKurztext(MERKMALTYPE typ, string kurztext)
        {
            CheckDatabaseInitialized(typ);
            MERKMAL m = default;
            int nr = NativeMethods.MMLIB_SucheMerkmalKurztext(typ, kurztext, ref m);
            // The engine returns the entry number and fills m; 0 or less means nothing was found,
            // so a result of 7 gives (m, 7) and a result of 0 gives null.
            return nr > 0 ? Tuple.Create(m, nr) : null;
        }

        /// <summary>
        /// Reads all entries 1..size; index i of the list holds entry i + 1.
        /// </summary>
        public static IList<MERKMAL> ReadComplete(MERKMALTYPE typ)
        {
            var list = new List<MERKMAL>();
            // The callback always returns true, so the whole file is read; entry 1 lands at index
            // 0.
            MitAllenMerkmalen(typ, (m, i) => { list.Add(m); return true; });
            return list;
        }

        /// <summary>
        /// Calls <paramref name="tuWas"/> with each entry and its number until it returns false.
        /// </summary>
        public static void MitAllenMerkmalen(MERKMALTYPE typ, Func<MERKMAL, int, bool> tuWas)
        {
            // Called before the try, so if the type is not initialized the exception leaves
            // without a close call, since nothing was opened.
            OeffneDatenbank(typ);
            try
            {
                // Uses the native size directly; the initialization check already ran in
                // OeffneDatenbank.
                int size = NativeMethods.MMLIB_GetSize(typ);
                for (int i = 1; i <= size; i++)
                {
                    // A false return stops the loop, and a ReadRecordException from LeseMerkmal
                    // ends it too; in both cases the finally block still closes the file.
                    if (!tuWas(LeseMerkmal(typ, i), i))
                        return;
                }
            }
            finally
            {
                SchliesseDatenbank(typ);
            }
        }

        public static DBAHEADER ReadHeader(MERKMALTYPE typ)
        {
            CheckDatabaseInitialized(typ);
            DBAHEADER h = default;
            if (!NativeMethods.MMLIB_ReadHeader(typ, ref h))
                throw new ReadRecordException(0);
            return h;
        }

        public static bool WriteHeader(MERKMALTYPE typ, DBAHEADER h)
        {
            CheckDatabaseInitialized(typ);
            return NativeMethods.MMLIB_WriteHeader(typ, ref h);
        }

        public static bool LockMerkmal(MERKMALTYPE typ, int nr)
        {
            CheckDatabaseInitialized(typ);
            return NativeMethods.MMLIB_LockMerkmal(typ, nr);
        }

        public static bool UnlockMerkmal(MERKMALTYPE typ, int nr)
        {
            CheckDatabaseInitialized(typ);
            return NativeMethods.MMLIB_UnlockMerkmal(typ, nr);
        }

        internal static void SetInitializedTrue()
        {
            // Marks every type ready at once, so checked calls go to the engine even for types
            // that Init never set up.
            for (int i = 0; i < IsInitialized.Length; i++)
                IsInitialized[i] = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CheckDatabaseInitialized(MERKMALTYPE typ)
        {
            if (!IsInitialized[(int)typ])
                throw new DBNotInitializedException(nameof(Mmlib) + " " + typ);
        }
    }
}
