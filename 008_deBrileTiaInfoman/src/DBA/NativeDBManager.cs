using System;
using System.IO;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// The class manages all native DBAs and is the entry post to get the native DBAs
    /// </summary>
    public sealed class NativeDBManager : DBManagerBase
    {
        /// <summary>
        /// The NativeDBManager class
        /// </summary>
        /// <param name="config">the configuration to initialze</param>
        /// <param name="cacheOptions">the options for caching the data</param>
        /// <param name="initNativeDBs">indicator that says if the native databases should be initialized; otherwise they are only set to initialized</param>
        public NativeDBManager(InitConfig config, CacheOptions cacheOptions, bool initNativeDBs)
        {
            Config = config;
            CacheOptions = cacheOptions;
            this.InitNativeDBs = initNativeDBs;
        }

        /// <summary>
        /// The options of the cache
        /// </summary>
        public CacheOptions CacheOptions { get; }

        /// <summary>
        /// The configuration that was used to intialize the native DBAs
        /// </summary>
        public InitConfig Config { get; }

        /// <summary>
        /// Indicator that says if the native databases should be initialized or not
        /// </summary>
        public bool InitNativeDBs { get; }

        /// <summary>
        /// Initializes the DB manager
        /// </summary>
        /// <returns>The current class</returns>
        public override DBManagerBase Init()
        {
            base.Init();
            if (InitNativeDBs)
            {
                if (Config is null)
                    throw new InvalidOperationException("Can not Intilaize native DBs if Config is null!");
                InitNative();
            }
            else
            {
                SetNativeDBsToInitialized();
            }
            return this;
        }

        /// <summary>
        /// Initialzes the class to return articles
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<ARTIKEL, DBAHEADER> InitArtikelDB()
        {
            return new RelayDatenbank<ARTIKEL, DBAHEADER>(new RelayDatenbankFunctionsArtikel(), CacheOptions);
        }

        /// <summary>
        /// Initialzes the class to return the selectiron file 
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<AUSWAHLDATEI, NOHEADER> InitAuswahlDB()
        {
            return null!;
        }

        /// <summary>
        /// Initializes the DBase to access the designation of articles
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<BEZEICHNUNGDATENSATZ, DBAHEADER> InitBezeichnungsDB()
        {
            return new RelayDatenbank<BEZEICHNUNGDATENSATZ, DBAHEADER>(new RelayDatenbankFunctionsBezeichnung(), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the extra EAN database for parts
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<EANTEIL, DBAHEADER> InitEANTeileDB()
        {
            return null!;
        }

        /// <summary>
        /// Initializes the DBase to access the part database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<EINZELTEIL, DBAHEADER> InitEinzelteilDB()
        {
            return new RelayDatenbank<EINZELTEIL, DBAHEADER>(new RelayDatenbankFunctionsEinzeleteil(), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the Filial database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<FILIALE, NOHEADER> InitFilialDB()
        {
            return null!;
        }

        /// <summary>
        /// Initializes the DBase to access the costumer database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<KUNDE, DBAHEADER> InitKundDB()
        {
            return new RelayDatenbank<KUNDE, DBAHEADER>(new RelayDatenbankFunctionsKunde(), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the costumer group database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<KUNDGRUPPE, NOHEADER> InitKundgruppDB()
        {
            return new RelayDatenbank<KUNDGRUPPE, NOHEADER>(new RelayDatenbankFunctionsKundenGruppe(), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the supplier (+complaints) database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<LIEFERANT, DBAHEADER> InitLieferantenDB()
        {
            return new RelayDatenbank<LIEFERANT, DBAHEADER>(new RelayDatenbankFunctionsLieferant(), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the quantity database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<MENGENWARE, DBAHEADER> InitMengenDB()
        {
            return null!;
        }

        /// <summary>
        /// Initializes the DBase to access the picks
        /// </summary>
        protected override DatenbankBase<MERKMALDATENSATZ, DBAHEADER> InitMerkmale(MERKMALTYPE item)
        {
            return new RelayDatenbank<MERKMALDATENSATZ, DBAHEADER>(new RelayDatenbankFunctionsMerkmal(item), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the parcel services
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<PAKETDIENST, NOHEADER> InitPaketDB()
        {
            return null!;
        }

        /// <summary>
        /// Initializes the DBase to access the reclamation / supplier database with the "bestellung" (order) id
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<REKLABEST, DBAHEADER> InitReklaBestBestellAdrDB()
        {
            return new RelayDatenbank<REKLABEST, DBAHEADER>(new RelayDatenbankFunctionsReklaBest(REKLABEST_ADRTYPE.BESTELLADRESSE), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the reclamation / supplier database with the "reklamation" (reclamation) id
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<REKLABEST, DBAHEADER> InitReklaBestReklaAdrDB()
        {
            return new RelayDatenbank<REKLABEST, DBAHEADER>(new RelayDatenbankFunctionsReklaBest(REKLABEST_ADRTYPE.REKLAMATIONSADRESSE), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the reclamation / supplier database with the representative id
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<REKLABEST, DBAHEADER> InitReklaBestVertreterAdrDB()
        {
            return new RelayDatenbank<REKLABEST, DBAHEADER>(new RelayDatenbankFunctionsReklaBest(REKLABEST_ADRTYPE.VERTRETERADRESSE), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the keys/value database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<SCHLUESSEL, DBAHEADER> InitSchluesselDB()
        {
            return null!;
        }

        /// <summary>
        /// Initializes the DBase to access the serial number database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<SERIENNUM, DBAHEADER> InitSeriennumDB()
        {
            return null!;
        }

        /// <summary>
        /// Initializes the DBase to access the part extra data database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<ETZUSATZ, DBAHEADER> InitTeileZusatzDB()
        {
            return new RelayDatenbank<ETZUSATZ, DBAHEADER>(new RelayDatenbankFunctionsEinzeleteilZusatz(), CacheOptions);
        }

        /// <summary>
        /// Initializes the DBase to access the moved article entries database
        /// </summary>
        /// <returns>The initialized database</returns>
        protected override DatenbankBase<UMLAGERSATZDATENSATZ, SDBA_MANAGER> InitUmlagerDB()
        {
            return null!;
        }

        /// <summary>
        /// Initializes the native databases correctly manually that they can be used with C#
        /// </summary>
        private void InitNative()
        {
            //Native DLl
            DBADll.Init(Config.InfomanDBAInfo);

            //Kasse
            if (!(Config.KassenDBInfo is null))
            {
                //Kassenspezifisch
                de.BrileTia.Infoman.KassenDB.ReparaturDBA.Init(Config.KassenDBInfo.Kassennummer, Config.InfomanDBAInfo.Reparaturdba.FileName);
                UmlaDBA.Init(Config.KassenDBInfo.Umlagerungspfad.FileName);
                de.BrileTia.Infoman.KassenDB.GlobalDataDba.Init(Config.KassenDBInfo.Kassennummer, Config.InfomanDBAInfo.FilialID, Config.KassenDBInfo.AustauschPfad.FileName, Config.KassenDBInfo.IstOnline);
            }
            else
            {
                //Filialspezifisch
                de.BrileTia.Infoman.KassenDB.ReparaturDBA.Init(Config.InfomanDBAInfo.FilialID, Config.InfomanDBAInfo.Reparaturdba.FileName);
                LiefReklaDBA.Init(Config.InfomanDBAInfo.LieferantenRekla.FileName);
                ReklaBestDBA.Init(Config.InfomanDBAInfo.ReklaBestBestellAdr.FileName);
                Paketdba.Init(Config.InfomanDBAInfo.PaketDba.FileName);
                FilialDBA.Init(Config.InfomanDBAInfo.FilialDBA.FileName);
                SchluDBA.Init(Config.InfomanDBAInfo.Schluesseldba.FileName);
                KalkDBA.Init(Config.InfomanDBAInfo.KalkDBA.FileName);
                if (Config.InfomanDBAInfo.SernumDBA != null)
                {
                    System.AppDomain.CurrentDomain.ProcessExit += (s, e) =>
                    {
                        SernumDBA.SchliesseDatenbank();
                        File.Delete(Path.Combine(Path.GetTempPath(), "SERIENNUMMERN.DBA"));
                    };
                    SernumDBA.Init(Config.InfomanDBAInfo.SernumDBA.Size, Config.InfomanDBAInfo.SernumDBA.FileName, Path.Combine(Path.GetTempPath(), "SERIENNUMMERN.DBA"));
                }
            }
        }

        /// <summary>
        /// Sets all native databases to "IsInitialized = true"
        /// </summary>
        private void SetNativeDBsToInitialized()
        {
            Mmlib.SetInitializedTrue();

            FilialDBA.SetInitializedTrue();

            Mengendb.SetInitializedTrue();

            LiefReklaDBA.SetInitializedTrue();

            LieferantenDBA.SetInitializedTrue();

            Kunddba.SetInitializedTrue();

            Artlib.SetInitializedTrue();

            Bezlib.SetInitializedTrue();

            EinzelteileDBA.SetInitializedTrue();

            EANData.SetInitializedTrue();

            EANTeileDBA.SetInitializedTrue();

            Paketdba.SetInitializedTrue();

            ReklaBestDBA.SetInitializedTrue();

            SchluDBA.SetInitializedTrue();

            SernumDBA.SetInitializedTrue();

            Teilezus.SetInitializedTrue();

            UmlaDBA.SetInitializedTrue();

            FilialwerteDBA.SetInitializedTrue();

            FilialDBA.SetInitializedTrue();

            de.BrileTia.Infoman.IMMwSt.MwSt.SetInitializedTrue();

            KalkDBA.SetInitializedTrue();
        }
    }
}
