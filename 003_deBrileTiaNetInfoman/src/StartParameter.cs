/*
 * Collects the startup settings: font size, the application to run, window and relay-database
 * flags, and an InitConfig built from either a cash-register ini or an Infoman ini. Two factories
 * fill these values, one from explicit arguments and one from the command line. Both then read
 * extra strings and cache options from the ini files. The ini wrappers and Filialwerte are created
 * on first access and cached. IniFile depends on InitConfig, so InitConfig has to be set first.
 */
using System;
using de.BrileTia.Core.IO;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using Filialwerte = de.BrileTia.Infoman.DBA.WPF.Filialwerte;
using de.BrileTia.Infoman;
using de.BrileTia.Core;

namespace de.BrileTia.NetInfoman
{
    public class StartParameter
    {
        private CacheOptions _CacheOptions;
        private bool _DoNotCreateWindowOnStart;
        private Filialwerte _Filialwerte;
        private double _FontSize;
        private WindowsIniFile _IniFile;
        private InitConfig _InitConfig;
        private WindowsIniFile _LocalIniFile;
        private string _RunApplication;
        private bool _SkipFileDBInitAndUseRelayDBs;

        public StartParameter() { }

        public string ArtikelStringFormat { get; set; }

        public CacheOptions CacheOptions
        {
            get { return _CacheOptions; }
        }

        public bool DoNotCreateWindowOnStart
        {
            get { return _DoNotCreateWindowOnStart; }
        }

        public Filialwerte Filialwerte
        {
            get
            {
                // Created once. A FilialID of 0 gives an empty default; any other ID reads that
                // branch's record.
                if (_Filialwerte == null)
                {
                    if (InitConfig.InfomanDBAInfo.FilialID == 0)
                        _Filialwerte = new Filialwerte();
                    else
                    {
                        _Filialwerte = new Filialwerte(
                            FilialwerteDBA.LeseRecord(InitConfig.InfomanDBAInfo.FilialID),
                            InitConfig.InfomanDBAInfo.FilialID);
                    }
                }
                return _Filialwerte;
            }
        }

        public double FontSize
        {
            get { return _FontSize; }
            set { _FontSize = value; }
        }

        public WindowsIniFile IniFile
        {
            get
            {
                // Wraps the ini path from InitConfig; reading this before InitConfig is set fails.
                if (_IniFile == null)
                    _IniFile = new WindowsIniFile(_InitConfig.IniFile);
                return _IniFile;
            }
        }

        public InitConfig InitConfig
        {
            get { return _InitConfig; }
            set { _InitConfig = value; }
        }

        public bool IsGlobaleDataEnabled
        {
            get
            {
                // Only true on a cash register that has global data switched on and whose status
                // is not OnlineWeilKeinInternetZugriff.
                if (IstKasse)
                    return InitConfig.KassenDBInfo.GlobaleDatenAktiv &&
                           InitConfig.KassenDBInfo.IstOnline != Infoman.KassenDB.KasseOnlineStatus.OnlineWeilKeinInternetZugriff;
                return false;
            }
        }

        /// <summary>
        /// Reads the application-wide App.StartParameter, not this instance.
        /// </summary>
        public bool IstKasse { get => App.StartParameter.InitConfig.KassenDBInfo != null; }

        public string KundenExportIsCheckedString { get; set; }

        public string KundenKartenFile { get; set; }

        public string KundenTextPathDir { get; set; }

        public WindowsIniFile LocalIniFile
        {
            get
            {
                if (_LocalIniFile == null)
                {
                    // Without a separate local ini path, local values are read from the main
                    // IniFile.
                    if (InitConfig.LocalIniFile != null)
                        _LocalIniFile = new WindowsIniFile(InitConfig.LocalIniFile);
                    else
                        _LocalIniFile = IniFile;
                }
                return _LocalIniFile;
            }
        }

        public string RunApplication
        {
            get { return _RunApplication; }
            set { _RunApplication = value; }
        }

        public bool SkipFileDBInitAndUseRelayDBs
        {
            get { return _SkipFileDBInitAndUseRelayDBs; }
        }

        public string WorkDrive
        {
            // Takes everything up to and including the first colon: "C:\a\x.ini" gives "C:", and a
            // path without a colon gives "" because IndexOf returns -1.
            get { return _InitConfig.IniFile.Substring(0, _InitConfig.IniFile.IndexOf(':') + 1); }
        }

        public static StartParameter Create(double fontSize, string application, bool doNotCreateWindowOnStart,
                                            string iniFile, bool isKasse, bool skipFileDBInitAndUseRelayDBs)
        {
            var sp = new StartParameter();
            sp._FontSize = fontSize;
            sp._RunApplication = application;
            sp._DoNotCreateWindowOnStart = doNotCreateWindowOnStart;
            sp._SkipFileDBInitAndUseRelayDBs = skipFileDBInitAndUseRelayDBs;
            // InitConfig is set before the ini strings and cache options are loaded, because both
            // read through IniFile or LocalIniFile.
            if (isKasse)
                sp._InitConfig = InitConfig.GenerateFromInfocashIni(iniFile);
            else
                sp._InitConfig = InitConfig.GenerateFromInfomanIni(iniFile);
            LoadStringsFromIniToThis(sp);
            sp.LoadCacheInfoFromIni();
            return sp;
        }

        /// <summary>
        /// Reads the command-line keys fontsize, app and ini; the presence of kasse alone selects
        /// the cash-register ini. DoNotCreateWindowOnStart stays false here.
        /// </summary>
        public static StartParameter Create(bool skipFileDBInitAndUseRelayDBs)
        {
            var sp = new StartParameter();
            sp._FontSize = CommandLineArgument.ValueAs<double>("fontsize", 0);
            sp._RunApplication = CommandLineArgument.ValueAs<string>("app", "");
            sp._SkipFileDBInitAndUseRelayDBs = skipFileDBInitAndUseRelayDBs;
            var iniFile = CommandLineArgument.ValueAs<string>("ini", "");
            if (CommandLineArgument.ContainsKey("kasse"))
                sp._InitConfig = InitConfig.GenerateFromInfocashIni(iniFile);
            else
                sp._InitConfig = InitConfig.GenerateFromInfomanIni(iniFile);
            LoadStringsFromIniToThis(sp);
            sp.LoadCacheInfoFromIni();
            return sp;
        }

        public int GetGlobalDataNextNumber()
        {
            // A missing entry yields -1, which is returned without writing anything. Otherwise the
            // stored value is returned and the next one is saved: 41 returns 41 and stores 42.
            var nr = (App.StartParameter.IniFile.ReadValue("Workparms", "LetzteFortlaufendeNummer") ?? "-1").ChangeType<int>();
            if (nr != -1)
                App.StartParameter.IniFile.WriteValue("Workparms", "LetzteFortlaufendeNummer", (nr + 1).ToString());
            return nr;
        }

        public void InitDatabases()
        {
            // The relay flag is inverted to give the last argument to InitializeDBAs.
            InitConfig.InitializeDBAs(_CacheOptions, true, !_SkipFileDBInitAndUseRelayDBs);
        }

        public void LoadCacheInfoFromIni()
        {
            var maxAge = ReadLocalIniValueAs<int?>("NetInfoman", "maxage");
            TimeSpan? cacheMaxAge = null;
            // maxage is read in seconds; if it is absent, MaxAge stays null.
            if (maxAge.HasValue)
                cacheMaxAge = TimeSpan.FromSeconds(maxAge.Value);
            var maxMemory = ReadLocalIniValueAs<int?>("NetInfoman", "maxmem");
            // maxmem is scaled by 1,000,000, so 64 gives a limit of 64,000,000 bytes; enablecache
            // defaults to false when absent.
            if (maxMemory != null) maxMemory *= 1000 * 1000;
            _CacheOptions = new CacheOptions
                            { IsEnabled = ReadLocalIniValueAs<bool?>("NetInfoman", "enablecache") ?? false,
                              MaxAge = cacheMaxAge,
                              MemoryLimitByte = maxMemory };
        }

        private static void LoadStringsFromIniToThis(StartParameter sp)
        {
            sp.ArtikelStringFormat = sp.IniFile.ReadValue("BERECHNUNGEN", "kundeinkaufmerkmale");
            sp.KundenExportIsCheckedString = sp.IniFile.ReadValue("ADRESSEN", "zahl");
            sp.KundenTextPathDir = sp.IniFile.ReadValue("KUNDENTEXTEPFAD", "file");
            sp.KundenKartenFile = sp.IniFile.ReadValue("REPORTPFAD", "file");
        }

        private T ReadLocalIniValueAs<T>(string section, string key)
        {
            var val = LocalIniFile.ReadValue(section, key);
            // Blank values are turned into null before conversion, and the callers treat that null
            // as an absent entry.
            if (string.IsNullOrWhiteSpace(val))
                val = null;
            return val.ChangeType<T>();
        }
    }
}
