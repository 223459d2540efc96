/*
 * Static wrapper over the native address database for supplier orders, complaints and
 * representatives, where each call picks the address file through a REKLABEST_ADRTYPE argument.
 * Like the other DBA wrappers, it guards all calls except Init, Clear and DatabaseIsInitialized
 * with a process-wide initialized flag and throws DBNotInitializedException while that flag is
 * false. Here Init sets the flag once the native initializer returns, without looking at its
 * result. Read methods turn a false native result into an InfomanException. The MitAllen overload
 * that takes an Action adapts it to the native callback shape through MitAllenWrapper.
 */
using System.Text;
using de.BrileTia.Infoman.Native.DBA;
using NativeReklaBestDBA = de.BrileTia.Infoman.Native.DBA.ReklaBestDBA;

namespace de.BrileTia.Infoman.DBA
{
    public static class ReklaBestDBA
    {
        /// <summary>
        /// Set by Init or by SetInitializedTrue; the shown code never clears it.
        /// </summary>
        private static bool IsInitialized = false;

        /// <summary>
        /// Runs without the initialized check, so it can be used before Init.
        /// </summary>
        public static void Clear(ref REKLABEST rb)
        {
            NativeReklaBestDBA.NativeMethods.ReklaBestDBA_Clear(ref rb);
        }

        public static bool DatabaseIsInitialized() => IsInitialized;

        /// <summary>
        /// Gibt den momentan höchsten (belegten) Adresseneintrag zurück.
        /// </summary>
        public static int GetMAX(REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            return NativeReklaBestDBA.NativeMethods.ReklaBestDBA_GetMAX(type);
        }

        /// <summary>
        /// Gibt den Pfad zur Datei des Adressenfiles zurück.
        /// </summary>
        public static string GetName(REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            // The size written by the native call is ignored here; only the name buffer is
            // returned.
            var len = 0;
            // Capacity 260 is the space the native call gets to write the path into.
            var name = new StringBuilder(260);
            NativeReklaBestDBA.NativeMethods.ReklaBestDBA_GetSizeAndName(ref len, name, type);
            return name.ToString();
        }

        /// <summary>
        /// Gibt die maximale Anzahl Einträge die das Adressenfile enthalten kann zurück.
        /// </summary>
        public static int GetSize(REKLABEST_ADRTYPE type)
        {
            // The name buffer is only there because the native signature needs one; its content is
            // discarded.
            CheckDatabaseInitialized();
            int num = 0;
            var name = new StringBuilder(260);
            NativeReklaBestDBA.NativeMethods.ReklaBestDBA_GetSizeAndName(ref num, name, type);
            return num;
        }

        /// <summary>
        /// Returns size and name from a single native call instead of the two calls GetSize and
        /// GetName would make.
        /// </summary>
        public static void GetSizeAndName(out int size, out string name, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            int num = 0;
            var nameBuffer = new StringBuilder(260);
            NativeReklaBestDBA.NativeMethods.ReklaBestDBA_GetSizeAndName(ref num, nameBuffer, type);
            size = num;
            name = nameBuffer.ToString();
        }

        /// <summary>
        /// Gibt die DBA-Version der Adressendatenbank wieder.
        /// </summary>
        public static int GetVersion(REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            return NativeReklaBestDBA.NativeMethods.ReklaBestDBA_GetVersion(type);
        }

        /// <summary>
        /// Initialisiert die Adressedatenbank.
        /// </summary>
        public unsafe static void Init(string fileName)
        {
            using (var str = new de.BrileTia.Core.PInvoke.CStringBuffer(fileName, 260))
            {
                // The return value of the native initializer is not inspected here.
                NativeReklaBestDBA.NativeMethods.ReklaBestDBA_Init((byte*)str);
            }
            // Set after the using block, so the flag becomes true as long as the native call
            // returns without throwing.
            IsInitialized = true;
        }

        /// <summary>
        /// Lesen eines Records aus der Datenbank.
        /// </summary>
        /// <exception cref="InfomanException"></exception>
        public static REKLABEST Lese(int id, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            REKLABEST rb = default;
            // A false native result becomes an InfomanException with the localized resource text.
            if (!NativeReklaBestDBA.NativeMethods.ReklaBestDBA_Lese(id, ref rb, type))
                throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
            return rb;
        }

        /// <summary>
        /// Lieferant aus Datenbank löschen.
        /// </summary>
        public static bool LieferantenLoeschen(int lieferant, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            return NativeReklaBestDBA.NativeMethods.ReklaBestDBA_LieferantenLoeschen(lieferant, type);
        }

        /// <summary>
        /// Löscht einen Record aus der Datenbank.
        /// </summary>
        public static bool Loeschen(int id, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            return NativeReklaBestDBA.NativeMethods.ReklaBestDBA_Loesche(id, type);
        }

        /// <summary>
        /// Lesen der kompletten Datenbank.
        /// </summary>
        public static void MitAllen(System.Action<int, REKLABEST> TuWas, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            // The Action is wrapped so that it matches REKLABESTMETHODE; the wrapper passes each
            // record by value, so the Action cannot change the stored record, and it answers 1 for
            // every record.
            NativeReklaBestDBA.NativeMethods.ReklaBestDBA_MitAllen(new REKLABESTMETHODE(new MitAllenWrapper(TuWas).TuWas), type);
        }

        /// <summary>
        /// This overload hands the native-shaped delegate through unchanged, so the callback gets
        /// the record by ref and chooses the int result itself.
        /// </summary>
        public static void MitAllen(REKLABESTMETHODE TuWas, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            NativeReklaBestDBA.NativeMethods.ReklaBestDBA_MitAllen(TuWas, type);
        }

        /// <summary>
        /// Erstellt einen neuen Adressendatensatz in der Datenbank.
        /// </summary>
        public static int New(REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            return NativeReklaBestDBA.NativeMethods.ReklaBestDBA_New(type);
        }

        /// <summary>
        /// Gibt die ID des ersten nicht belegten Records zurück.
        /// </summary>
        public static int NextFree(REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            return NativeReklaBestDBA.NativeMethods.ReklaBestDBA_NextFree(type);
        }

        /// <summary>
        /// Lesen der Bestellungs- bzw. Reklamationsadressen aus der Datenbank.
        /// </summary>
        public static REKLABEST ReklBestDatenLesen(int lieferant, int warengruppe, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            REKLABEST rb = default;

            // Looks up by supplier and product group rather than by record id; a false result
            // throws instead of returning a default record.
            if (!NativeReklaBestDBA.NativeMethods.ReklaBestDBA_ReklBestDatenLesen(lieferant, warengruppe, ref rb, type))
                throw new InfomanException(InfomanToolBox.GetResourceString("eintragNichtGelesen"));
            return rb;

        }

        /// <summary>
        /// Löscht einen Eintrag aus der Datenbank.
        /// </summary>
        public static bool ReklBestDatenLoeschen(int lieferant, int warengruppe, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            return NativeReklaBestDBA.NativeMethods.ReklaBestDBA_ReklBestDatenLoeschen(lieferant, warengruppe, type);
        }

        /// <summary>
        /// Records neu in Datenbank abspeichern.
        /// </summary>
        public static void ReklBestDatenUpdate(int lieferant, int warengruppe, REKLABEST rb, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            // The native result is not checked, so a failed update gives no error here.
            NativeReklaBestDBA.NativeMethods.ReklaBestDBA_ReklBestDatenUpdate(lieferant, warengruppe, ref rb, type);
        }

        /// <summary>
        /// Schreiben eines Satzes auf eine vormals benutzte Stelle.
        /// </summary>
        public static bool Schreibe(int id, REKLABEST rb, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            return NativeReklaBestDBA.NativeMethods.ReklaBestDBA_Schreibe(id, ref rb, type);
        }

        /// <summary>
        /// Suchen eines Records nach Lieferant und Warengruppe.
        /// </summary>
        public static bool Suche(int lieferant, int warengruppe, out int ReklaBestID, REKLABEST_ADRTYPE type)
        {
            CheckDatabaseInitialized();
            // The native call needs a ref int, so this local receives the id and is then copied to
            // the out parameter.
            int _ = 0;

            bool result = NativeReklaBestDBA.NativeMethods.ReklaBestDBA_Suchen(lieferant, warengruppe, ref _, type);

            ReklaBestID = _;

            // The id is copied out even when the search fails, so callers should test the result
            // before using ReklaBestID.
            return result;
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
            // Every guarded call fails fast with the database name while the flag is false.
            if (!IsInitialized)
                throw new DBNotInitializedException(nameof(ReklaBestDBA));
        }

        /// <summary>
        /// Holds the caller's Action so that its instance method TuWas can serve as the
        /// REKLABESTMETHODE passed to the native loop.
        /// </summary>
        private class MitAllenWrapper
        {
            private readonly System.Action<int, REKLABEST> func;

            public MitAllenWrapper(System.Action<int, REKLABEST> func)
            {
                this.func = func;
            }

            /// <summary>
            /// rb arrives by ref but is given to the Action as a copy, and the result is fixed at 1
            /// whatever the Action does.
            /// </summary>
            public int TuWas(int i, ref REKLABEST rb)
            {
                func.Invoke(i, rb);
                return 1;
            }
        }

        public delegate void REKLABESTCHANGEMETHODE(int i, ref REKLABEST rb);

        /// <summary>
        /// Callback shape used by the native MitAllen: record index, the record by ref, and an int
        /// result.
        /// </summary>
        public delegate int REKLABESTMETHODE(int i, ref REKLABEST rb);
    }
}
