/*
 * Supplies the concrete database objects for the manager base class: each Init override picks one
 * entry from the InitConfig it was constructed with and passes it to a shared helper. That helper
 * opens a FileDatenbank with the manager's CacheOptions. The base constructor runs before Config
 * and CacheOptions are assigned, but the overrides are only invoked when Init on the base class is
 * called, so both properties are set by then. A missing config section or entry yields a null
 * database rather than an error. A failure while opening is rethrown as DBInitException naming the
 * file.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Enthält Methoden um die im Projekt MELRALIA angelegten Datenbanken
    /// zu verwenden
    /// </summary>
    public class DBManager : DBManagerBase
    {
        #region Initialization

        /// <summary>
        /// Creates the DBManager with the given <see cref="InitConfig"/>.
        /// </summary>
        /// <param name="config">Configuration to access the databases</param>
        /// <param name="cacheOptions">Cache-options. Needs to be build with <see cref="CacheOptions.Builder"/></param>
        public DBManager(InitConfig config, CacheOptions cacheOptions)
        {
            // Config is only read later, from the Init overrides that Init() triggers; by this
            // point the base constructor has already registered this instance as Current.
            Config = config;
            CacheOptions = cacheOptions;
        }

        /// <inheritdoc cref="CacheOptions"/>
        public CacheOptions CacheOptions { get; }

        /// <summary>
        /// The configuration this DBManager was initialized with.
        /// </summary>
        public InitConfig Config { get; }

        #region InitDBs

        /// <inheritdoc/>
        protected override DatenbankBase<ARTIKEL, DBAHEADER> InitArtikelDB()
        {
            // The null-conditional access means a missing InfomanDBAInfo section gives a null
            // config, which the helper turns into a null database without trying to open anything.
            return CreateDatenbank<ARTIKEL, DBAHEADER>(Config.InfomanDBAInfo?.Artdba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<AUSWAHLDATEI, NOHEADER> InitAuswahlDB()
        {
            return CreateDatenbank<AUSWAHLDATEI, NOHEADER>(Config.InfomanDBAInfo?.Auswahldba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<BEZEICHNUNGDATENSATZ, DBAHEADER> InitBezeichnungsDB()
        {
            return CreateDatenbank<BEZEICHNUNGDATENSATZ, DBAHEADER>(Config.InfomanDBAInfo?.Bezdba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<EANTEIL, DBAHEADER> InitEANTeileDB()
        {
            return CreateDatenbank<EANTEIL, DBAHEADER>(Config.InfomanDBAInfo?.EANTeiledba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<EINZELTEIL, DBAHEADER> InitEinzelteilDB()
        {
            return CreateDatenbank<EINZELTEIL, DBAHEADER>(Config.InfomanDBAInfo?.Einzelteiledba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<FILIALE, NOHEADER> InitFilialDB()
        {
            return CreateDatenbank<FILIALE, NOHEADER>(Config.InfomanDBAInfo?.FilialDBA);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<KUNDE, DBAHEADER> InitKundDB()
        {
            return CreateDatenbank<KUNDE, DBAHEADER>(Config.InfomanDBAInfo?.Kunddba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<KUNDGRUPPE, NOHEADER> InitKundgruppDB()
        {
            return CreateDatenbank<KUNDGRUPPE, NOHEADER>(Config.InfomanDBAInfo?.Kundgruppedba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<LIEFERANT, DBAHEADER> InitLieferantenDB()
        {
            return CreateDatenbank<LIEFERANT, DBAHEADER>(Config.InfomanDBAInfo?.Lieferanten);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<MENGENWARE, DBAHEADER> InitMengenDB()
        {
            return CreateDatenbank<MENGENWARE, DBAHEADER>(Config.InfomanDBAInfo?.Mengendba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<MERKMALDATENSATZ, DBAHEADER> InitMerkmale(MERKMALTYPE item)
        {
            // Called once per MERKMALTYPE value from the base Init loop; the item selects the
            // matching entry inside the Mmlib storage through the overload below.
            return CreateDatenbank<MERKMALDATENSATZ, DBAHEADER>(Config.InfomanDBAInfo?.Mmlib, item);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<PAKETDIENST, NOHEADER> InitPaketDB()
        {
            return CreateDatenbank<PAKETDIENST, NOHEADER>(Config.InfomanDBAInfo?.PaketDba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<REKLABEST, DBAHEADER> InitReklaBestBestellAdrDB()
        {
            return CreateDatenbank<REKLABEST, DBAHEADER>(Config.InfomanDBAInfo?.ReklaBestBestellAdr);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<REKLABEST, DBAHEADER> InitReklaBestReklaAdrDB()
        {
            return CreateDatenbank<REKLABEST, DBAHEADER>(Config.InfomanDBAInfo?.ReklaBestReklaAdr);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<REKLABEST, DBAHEADER> InitReklaBestVertreterAdrDB()
        {
            return CreateDatenbank<REKLABEST, DBAHEADER>(Config.InfomanDBAInfo?.ReklaBestVertreterAdr);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<SCHLUESSEL, DBAHEADER> InitSchluesselDB()
        {
            return CreateDatenbank<SCHLUESSEL, DBAHEADER>(Config.InfomanDBAInfo?.Schluesseldba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<SERIENNUM, DBAHEADER> InitSeriennumDB()
        {
            return CreateDatenbank<SERIENNUM, DBAHEADER>(Config.InfomanDBAInfo?.SernumDBA);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<ETZUSATZ, DBAHEADER> InitTeileZusatzDB()
        {
            return CreateDatenbank<ETZUSATZ, DBAHEADER>(Config.InfomanDBAInfo?.Teilezusdba);
        }

        /// <inheritdoc/>
        protected override DatenbankBase<UMLAGERSATZDATENSATZ, SDBA_MANAGER> InitUmlagerDB()
        {
            // Unlike the others, the transfer database is configured from KassenDBInfo, not
            // InfomanDBAInfo, and uses SDBA_MANAGER as its header type.
            return CreateDatenbank<UMLAGERSATZDATENSATZ, SDBA_MANAGER>(Config.KassenDBInfo?.Umlagerungspfad);
        }

        #endregion InitDBs

        #region Helpers

        /// <summary>
        /// Resolves the per-type entry first: mmlib?[item] is null when the storage itself is
        /// missing, so both a missing storage and a missing entry end in a null database.
        /// </summary>
        private DatenbankBase<T, THeader> CreateDatenbank<T, THeader>(MerkmalStorage<DBAConfigSetSize> mmlib,
            MERKMALTYPE item)
            where THeader : struct
            where T : struct => CreateDatenbank<T, THeader>(mmlib?[item]);

        private DatenbankBase<T, THeader> CreateDatenbank<T, THeader>(DBAConfig conf) where THeader : struct
            where T : struct
        {
            // A null config means the database is not configured; the caller gets null, and the
            // base class then stores a null property and yields null for it when enumerated.
            if (conf == null)
            {
                return null;
            }

            try
            {
                // Size stays null unless the config is a DBAConfigSetSize whose IsValidSize is
                // true; for example, a plain DBAConfig, or a set-size config with an invalid size,
                // passes null.
                int? size = null;
                if (conf is DBAConfigSetSize confSetSize && confSetSize.IsValidSize)
                {
                    size = confSetSize.Size;
                }

                // The same CacheOptions instance is handed to every database this manager creates.
                return new FileDatenbank<T, THeader>(conf, size, true, CacheOptions, true);
            }
            catch (Exception e)
            {
                // Any exception from opening is wrapped so the caller learns which file failed;
                // the original exception is kept as the inner exception and the config is
                // attached.
                throw new DBInitException($"Can not Initialize DB '{conf.FileName}'", e, conf);
            }
        }

        #endregion Helpers

        #endregion Initialization
    }
}
