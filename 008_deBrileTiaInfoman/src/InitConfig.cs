/*
 * Reads the database settings of an Infoman (infomann.ini) or Infocash (infocash.ini) installation
 * and starts the database layer from them. The [DBA] and [Datenbanken] keys are those documented on
 * InfomanDBAInitInfo; a value is "file" or "file,entries", a relative file lies beside the INI.
 */
using System;
using System.IO;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.KassenDB;

namespace de.BrileTia.Infoman
{
    public class InitConfig
    {
        public InfomanDBAInitInfo InfomanDBAInfo { get; set; } = new InfomanDBAInitInfo();

        /// <summary>
        /// Till settings; null when the program does not run on a till (Infoman INI).
        /// </summary>
        public KassenDBInitInfo KassenDBInfo { get; set; }

        public string IniFile { get; set; }

        /// <summary>
        /// The workstation's own INI ([Allgemein] LocalIni); null when there is none.
        /// </summary>
        public string LocalIniFile { get; set; }

        public static InitConfig GenerateFromInfomanIni(string iniFile)
        {
            var conf = new InitConfig { IniFile = iniFile };
            var info = conf.InfomanDBAInfo;
            info.Artdba = conf.SetSize("DBA", "ArtDBA");
            info.Bezdba = conf.SetSize("DBA", "BezDBA");
            info.EANTeiledba = conf.SetSize("DBA", "EANTeileDBA");
            info.Einzelteiledba = conf.SetSize("DBA", "EinzelteileDBA");
            info.FilialwerteDBA = conf.File("DBA", "WerteDBA");
            info.KalkDBA = conf.File("DBA", "KALKDBA");
            info.Kunddba = conf.File("DBA", "KundDBA");
            info.Kundgruppedba = conf.File("DBA", "KundgruppeDBA");
            info.Lieferanten = conf.File("DBA", "LieferA");
            info.LieferantenRekla = conf.File("DBA", "LieferR");
            info.Mengendba = conf.File("DBA", "MengenDBA");
            info.PaketDba = conf.File("DBA", "PaketeDBA");
            info.ReklaBestBestellAdr = conf.File("DBA", "BestellA");
            info.ReklaBestReklaAdr = conf.File("DBA", "BestellR");
            info.ReklaBestVertreterAdr = conf.File("DBA", "BestellV");
            info.Reparaturdba = conf.File("DBA", "ReparaturDBA");
            info.Schluesseldba = conf.File("DBA", "SchluesselDBA");
            info.SernumDBA = conf.SetSize("DBA", "SernumDBA");
            info.Teilezusdba = conf.SetSize("DBA", "TEILEZUSDBA");
            info.Auswahldba = conf.File("Datenbanken", "DBAAUSWA");
            info.EANDataPfad = conf.File("Datenbanken", "EANPFAD");
            info.FilialDBA = conf.File("Datenbanken", "DBAFILIALEN");
            info.TMPPath = conf.File("Datenbanken", "TEMPPATH");
            info.MmlibFarbe = conf.SetSize("DBA", "MMlibFarbeDBA");
            info.MmlibGroesse = conf.SetSize("DBA", "MMlibGrDBA");
            info.MmlibHauptGruppe = conf.SetSize("DBA", "HauptGrDBA");
            info.MmlibVerkaufer = conf.File("DBA", "PersDBA");
            info.MmlibFiliale = conf.File("DBA", "FilialwerteDBA");
            // no keys documented for these lists: named after the list
            info.MmlibArtikel = conf.SetSize("DBA", "MMlibArtikelDBA");
            info.MmlibWarenGruppe = conf.SetSize("DBA", "MMlibWarengruppeDBA");
            info.MmlibMerkmal3 = conf.SetSize("DBA", "MMlibMerkmal3DBA");
            info.MmlibMerkmal4 = conf.SetSize("DBA", "MMlibMerkmal4DBA");
            info.MmlibMerkmal5 = conf.SetSize("DBA", "MMlibMerkmal5DBA");
            info.MmlibLieferant = conf.SetSize("DBA", "MMlibLieferantDBA");
            info.MmlibSaison = conf.SetSize("DBA", "MMlibSaisonDBA");
            info.FilialID = conf.Number("Allgemein", "FilialID", 0);
            conf.LocalIniFile = conf.File("Allgemein", "LocalIni")?.FileName;
            return conf;
        }

        /// <summary>
        /// Like <see cref="GenerateFromInfomanIni"/>, plus the till settings of [Kasse].
        /// </summary>
        public static InitConfig GenerateFromInfocashIni(string iniFile)
        {
            var conf = GenerateFromInfomanIni(iniFile);
            conf.KassenDBInfo = new KassenDBInitInfo
            {
                Kassennummer = conf.Number("Kasse", "Kassennummer", 0),
                Umlagerungspfad = conf.File("Kasse", "UmlagerungDBA"),
                AustauschPfad = conf.File("Kasse", "AustauschPfad"),
                IstOnline = (KasseOnlineStatus)conf.Number("Kasse", "Online", (int)KasseOnlineStatus.OFFLINE),
                GlobaleDatenAktiv = conf.Number("Kasse", "GlobaleDaten", 0) == 1,
                KundenNummernBereich = new KundenNummernBereich
                {
                    Min = conf.Number("Kasse", "KundennummerVon", 1),
                    Max = conf.Number("Kasse", "KundennummerBis", int.MaxValue)
                }
            };
            return conf;
        }

        /// <summary>
        /// Starts the database layer: relay DBs over the native engine, or file DBs.
        /// </summary>
        public static DBManagerBase InitializeDBAs(InitConfig conf, CacheOptions cacheOptions, bool useRelayDBs, bool initNativeDBs)
        {
            if (useRelayDBs)
            {
                var manager = new NativeDBManager(conf, cacheOptions, initNativeDBs).Init();
                // Without file initialisation the host started the native files, the selection texts among them;
                // the repairs and supplier claims are this layer's own files.
                if (!initNativeDBs)
                {
                    AuswahlDba.SetInitializedTrue();
                    ReparaturDBA.Init(conf.KassenDBInfo?.Kassennummer ?? conf.InfomanDBAInfo.FilialID, conf.InfomanDBAInfo.Reparaturdba.FileName);
                    LiefReklaDBA.Init(conf.InfomanDBAInfo.LieferantenRekla.FileName);
                }
                // A till uses the branch, calculation and quantity key DBs too, which NativeDBManager starts only in a branch.
                if (initNativeDBs && conf.KassenDBInfo != null)
                {
                    if (conf.InfomanDBAInfo.FilialDBA != null) FilialDBA.Init(conf.InfomanDBAInfo.FilialDBA);
                    if (conf.InfomanDBAInfo.KalkDBA != null) KalkDBA.Init(conf.InfomanDBAInfo.KalkDBA);
                    if (conf.InfomanDBAInfo.Schluesseldba != null) SchluDBA.Init(conf.InfomanDBAInfo.Schluesseldba);
                }
                return manager;
            }
            // The static wrappers (Kunddba...) are used by the program in file mode too.
            if (initNativeDBs)
                DBADll.Init(conf.InfomanDBAInfo);
            return new DBManager(conf, cacheOptions).Init();
        }

        public DBManagerBase InitializeDBAs(CacheOptions cacheOptions, bool useRelayDBs, bool initNativeDBs)
            => InitializeDBAs(this, cacheOptions, useRelayDBs, initNativeDBs);

        private string Value(string group, string key)
        {
            var value = InfomanToolBox.GetInfomanIniValue(IniFile, group, key)?.Trim();
            return string.IsNullOrEmpty(value) ? null : value;
        }

        private int Number(string group, string key, int fallback)
            => int.TryParse(Value(group, key), out var n) ? n : fallback;

        private DBAConfig File(string group, string key)
        {
            var s = SetSize(group, key);
            return s == null ? null : new DBAConfig(s.FileName);
        }

        private DBAConfigSetSize SetSize(string group, string key)
        {
            var value = Value(group, key);
            if (value == null)
                return null;
            var parts = value.Split(',');
            var file = parts[0].Trim();
            if (!Path.IsPathRooted(file))
                file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(IniFile)), file);
            int size = parts.Length > 1 && int.TryParse(parts[1].Trim(), out var n) ? n : DBAConfigSetSize.InvalidSize;
            return new DBAConfigSetSize(file, size);
        }
    }

    /// <summary>
    /// Settings of a till (infocash.ini [Kasse]).
    /// </summary>
    [Serializable]
    public class KassenDBInitInfo
    {
        public int Kassennummer { get; set; }

        public DBAConfig Umlagerungspfad { get; set; }

        public DBAConfig AustauschPfad { get; set; }

        public KasseOnlineStatus IstOnline { get; set; }

        public bool GlobaleDatenAktiv { get; set; }

        public KundenNummernBereich KundenNummernBereich { get; set; }
    }

    /// <summary>
    /// The customer numbers a till may hand out.
    /// </summary>
    [Serializable]
    public class KundenNummernBereich
    {
        public int Min { get; set; }

        public int Max { get; set; }
    }
}
