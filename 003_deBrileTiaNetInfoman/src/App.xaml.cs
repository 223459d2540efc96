/*
 * Starts the WPF application by hand. Main calls InitInfomanBearbeiten, which hooks a crash
 * handler and optionally turns on file tracing. It then shows a splash window on its own STA
 * thread, builds StartParameter and the databases, creates the App, merges culture strings and
 * checks the licence. DoStartup then picks a main window by its ApplicationModule attribute before
 * the dispatcher loop runs. Startup failures show a message box, return false and tell the
 * optional loaded callback; the splash is reached through the static SplashScreen.Current from
 * both threads via Dispatcher.Invoke. Unhandled exceptions write a text report and a memory dump
 * to a settings folder, and the report is posted only if the user agrees.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using de.BrileTia.Infoman;
using de.BrileTia.UI.Resources;
using de.BrileTia.Core;
using de.BrileTia.Metro;
using de.BrileTia.NetInfoman.Controls;
using de.BrileTia.NetInfoman.Dialogs;
using de.BrileTia.NetInfoman.NativeApi;
using de.BrileTia.Core.Diagnostics;
using de.BrileTia.Registrierung.Net45;
using de.BrileTia.Registrierung;

namespace de.BrileTia.NetInfoman
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IMetroStringReporter
    {
        #region Constants

        /// <summary>
        /// Public INI key for switching the database cache on; it belongs with the max age and max
        /// memory keys below under the section named by ININetInfomanSection.
        /// </summary>
        public const string ININetInfomanDBCacheIsEnabled = "enablecache";

        public const string ININetInfomanDBCacheMaxAgeSeconds = "maxage";

        public const string ININetInfomanDBCacheMaxMemoryMB = "maxmem";

        public const string ININetInfomanSection = "NetInfoman";

        /// <summary>
        /// Command-line switch that turns on file tracing in InitInfomanBearbeiten; a value given
        /// with it is used as the log file path.
        /// </summary>
        private const string EnableTraceCommandLineParameter = "trace";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Static so that the static startup methods and handlers can write to it before any App
        /// instance exists.
        /// </summary>
        public static readonly TraceSource TraceSource = new TraceSource("NetInfoman App");

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Overriding FrameworkElement.LanguageProperty metadata sets the default language for
        /// every element in the process; WPF allows one override per type, so this constructor can
        /// only run once per process.
        /// </summary>
        public App()
            : base()
        {
            // Fixes the issue that all numbers are excluded from input because current thread culture is invariant
            var lang = XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);

            System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(System.Windows.FrameworkElement),
                new FrameworkPropertyMetadata(lang));
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Set during InitInfomanBearbeiten, either from its explicit arguments or from the
        /// factory; DoStartup, the module lookup and the window handlers read it, so it must be set
        /// before DoStartup runs.
        /// </summary>
        public static StartParameter StartParameter { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Looks each key up through FindString in order; the result has the same length as the
        /// input, with null where no resource exists, so ("a", "missing") gives [text of a, null].
        /// </summary>
        public static string[] FindResourceStringArray(params string[] array)
        {
            var ret = new string[array.Length];
            for (int i = 0; i < array.Length; i++)
                ret[i] = FindString(array[i]);
            return ret;
        }

        /// <summary>
        /// TryFindResource also searches the culture dictionaries merged by LoadStringResources and
        /// returns null for a missing key; Application.Current must already be set.
        /// </summary>
        public static string FindString(string key)
        {
            return Current.TryFindResource(key)?.ToString();
        }

        public static string FindString(string key, params object[] param)
        {
            // A missing key becomes an empty format string, so the result is "" instead of an
            // exception; a found text has its {0}, {1}… placeholders filled from param in order.
            return string.Format(Current.TryFindResource(key)?.ToString() ?? "", param);
        }

        /// <summary>
        /// The button texts of the Metro dialogs (MetroMessageBox, ProgressDialog), keys "metroOk", "metroCancel", ….
        /// </summary>
        public string GetString(MetroString key)
        {
            // The key is built from the enum member's name, and a missing resource yields null.
            return FindString("metro" + key);
        }

        /// <summary>
        /// Initiates Infoman Bearbeiten with a Splashscreen and the default start parameters.
        /// </summary>
        /// <returns>Returns false if init failed</returns>
        public static bool InitInfomanBearbeiten()
        {
            // Defaults are: splash on, start parameters from the factory, a window created and Run
            // called, so this returns only after the application loop ends.
            return InitInfomanBearbeiten(true, false, false, 0, null, false, null, false, false, null);
        }

        /// <summary>
        /// Initiates Infoman Bearbeiten Nach Start. Splashscreen will be created
        /// </summary>
        /// <param name="createSpashScreen">
        /// Set this to true to create a splash screen. This will set the <see cref="SplashScreen.Current"/> property.
        /// </param>
        /// <param name="doNotCreateWindowOnStart">If this is false a new Window will be created</param>
        /// <param name="skipDBInitAndUseRelayDB">If this is true no native path will be searched. Set this to true if you have warped the Databases already</param>
        /// <param name="createStartParameterFromParams">If this is true the parameter are used to create the <see cref="StartParameter"/> otherwise <see cref="StartParameter"/> factory will be used</param>
        /// <returns>Returns false if init failed</returns>
        public static bool InitInfomanBearbeiten(bool createSpashScreen, bool skipDBInitAndUseRelayDB, bool createStartParameterFromParams, double fontSize,
            string application, bool doNotCreateWindowOnStart, string iniFile, bool isKasse, bool noApplicationRun, Action<bool> loaded)
        {
            // Registered first so that failures anywhere later in startup, and during Run, reach
            // the crash report handler; each call adds another subscription.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Without a value, the log sits beside the executable and is named by today's date, so
            // runs on the same day append to one file.
            if (CommandLineArgument.ContainsKey(EnableTraceCommandLineParameter))
            {
                try
                {
                    var tracePath = CommandLineArgument.ValueAs(EnableTraceCommandLineParameter, Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName),
                        "NetInfoman_Trace_" + DateTime.Now.ToString("yyyMMdd") + ".log"));
                    // FileShare.Read lets the log be read while the process writes it; AutoFlush
                    // writes each line immediately so that it survives a crash.
                    Trace.Listeners.Add(new TextWriterTraceListener(new FileStream(tracePath, FileMode.Append, FileAccess.Write, FileShare.Read)));
                    Trace.AutoFlush = true;
                    Trace.WriteLine(Environment.NewLine);
                }
                catch (Exception e)
                {
                    // A tracing failure only shows a message; startup continues without the log.
                    MessageBox.Show("Can not initiate Trace!" + Environment.NewLine + e.Message);
                }
            }

            // Logs the arguments on entry; the finally block pairs this with Exit on every return
            // path.
            TraceSource.EnterArg(createSpashScreen, skipDBInitAndUseRelayDB, createStartParameterFromParams, fontSize, application, doNotCreateWindowOnStart, iniFile, isKasse, noApplicationRun);
            try
            {
                TraceSource.TraceVerbose("ManagedThreadId: " + Thread.CurrentThread.ManagedThreadId);
                TraceSource.TraceVerbose("NativeThreadID: " + Kernel32.GetCurrentThreadId());
                // WPF windows need an STA thread, which Main provides through [STAThread]; logging
                // this helps when a host calls in from another thread.
                TraceSource.TraceVerbose("ApartmentState: " + Thread.CurrentThread.GetApartmentState().ToString());

                // These static hooks on the window base class are set before any window exists, so
                // every window's dump, about and settings commands and its window-state file path
                // go through these methods.
                NetInfomanWindow.DumpAction = NetInfomanDumper.Dump;
                NetInfomanWindow.AboutAction = ShowAboutWindowCommandAction;
                NetInfomanWindow.EditSettingsAction = ShowEditSettingsWindowCommandAction;
                UI.SaveWindowState.SaveWindowStates.DefaultFileName = GenerateSaveWindowStatesFileName;

                // Records whether this call enabled the splash, so that only then does this start
                // close it on failure or in DoStartup. When createSpashScreen is false,
                // OpenSplashScreen still shows a splash if ShowEnabled was set earlier, and
                // closing it is left to whoever enabled it.
                var cloased = false;
                if (createSpashScreen)
                {
                    cloased = true;
                    SplashScreen.ShowEnabled = true;
                }
                // Returns only after the splash window has loaded, or at once when the splash is
                // disabled or already open.
                SplashScreen.OpenSplashScreen();
                try
                {
                    SplashScreen.SetStatusText("Loading config...");
                    // Both branches assign the static StartParameter; an exception here or in
                    // InitDatabases ends startup through the catch below.
                    if (createStartParameterFromParams)
                        StartParameter = StartParameter.Create(fontSize, application, doNotCreateWindowOnStart, iniFile, isKasse, skipDBInitAndUseRelayDB);
                    else
                        StartParameter = StartParameter.Create(skipDBInitAndUseRelayDB);

                    SplashScreen.SetStatusText("Loading config...");
                    StartParameter.InitDatabases();
                }
                catch (Exception e)
                {
                    // The caller gets false through loaded and the return value, and no App is
                    // created.
                    if (cloased)
                        SplashScreen.CloseSplashScreen();
                    MessageBox.Show("Can't load config!" + Environment.NewLine + e.ToDetailedString());
                    TraceSource.TraceError(e.ToDetailedString());
                    loaded?.Invoke(false);
                    return false;
                }

                SplashScreen.SetStatusText("Initializing Application...");
                // The App is created only after the config has loaded, so its constructor and XAML
                // resources run with StartParameter already set.
                var nethoman = new App();
                nethoman.InitializeComponent();
                // Must follow InitializeComponent so that the culture dictionaries merge into the
                // resources it loaded; FindString results depend on this.
                nethoman.LoadStringResources();

                MahAppsHelper.SetChristmasThemeIfChristmas(nethoman);

                // Licence check before any window opens: a refused, cancelled or unfinished check ends the start.
                SplashScreen.SetStatusText("Checking registration...");
                var regForm = Registrierung.Net45.Registrierung.GetRegForm(Registrierung.ApplicationNames.INFOMAN);
                var regStatus = Registrierung.Net45.Registrierung.RegistrierungPruefenUndNotfallsRegistrieren(regForm, true);
                Registrierung.Net45.Registrierung.GetMessageTextFromStatus(regStatus, regForm, out bool regRefused);
                // A null status, the Init or LokaleIniNichtErstellt state, or a refusal reported
                // by GetMessageTextFromStatus each stop startup; the message text itself is
                // discarded here.
                if (regStatus == null || regStatus.Status == Registrierung.Status.Init || regStatus.Status == Registrierung.Status.LokaleIniNichtErstellt || regRefused)
                {
                    if (cloased)
                        SplashScreen.CloseSplashScreen();
                    loaded?.Invoke(false);
                    return false;
                }

                // Passing cloased lets DoStartup close the splash itself only if this call opened
                // it and no window will be shown.
                nethoman.DoStartup(cloased);
                // When the loop runs, loaded gets true before Run blocks and is then cleared, so
                // the call after the loop does not fire a second time. With noApplicationRun, Run
                // is skipped, loaded is called once below, and the caller must run the loop
                // itself.
                if (!noApplicationRun)
                {
                    loaded?.Invoke(true);
                    loaded = null;
                    nethoman.Run();
                }
                loaded?.Invoke(true);
                return true;
            }
            finally
            {
                // Runs on every return, including the failure paths and after Run returns.
                TraceSource.Exit(MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Mainentry für Infomanbearbeiten
        /// </summary>
        [STAThread]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.ControlAppDomain)]
        public static void Main(string[] args)
        {
            // The result is ignored because the process ends when Main returns, whether after Run
            // or after a failed start.
            InitInfomanBearbeiten();
        }

        /// <summary>
        /// Setzt den ResourceLoader der Resourcendatein
        /// </summary>
        public void LoadStringResources()
        {
            // Strings loaden
            string culture = CultureInfo.CurrentCulture.Name.ToLower();
            // The lang command-line argument overrides the system culture, also for the libraries'
            // string loaders (DictionaryResourceLoaderBase), which read the current culture.
            string lang = CommandLineArgument.ValueAs<string>("lang");
            // The lang argument replaces the lowercased system name, for example "de-de", with its
            // own value; the thread default culture changes with it.
            if (lang != null)
            {
                culture = lang;
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.CreateSpecificCulture(lang);
            }
            // Keeps only the language part, so "en-us" becomes "en"; a name without a dash stays
            // as it is.
            int idx = culture.IndexOf('-');
            if (idx >= 0) culture = culture.Substring(0, idx);
            // German uses the base resources; any other language looks for a compiled dictionary
            // whose name holds that language plus any two-letter region, ignoring case.
            if (culture != "de")
            {
                try
                {
                    // Library strings are searched first, then this assembly's strings; among
                    // merged dictionaries the one added last wins for a shared key, so app strings
                    // take precedence over library strings. A dictionary that is not found is
                    // skipped.
                    var resDict = ResourceHelper.FindDictionary(typeof(Datum).Assembly, (file, name) => System.Text.RegularExpressions.Regex.IsMatch(name, "Strings_" + culture + @"-\w{2}.baml", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                    if (resDict != null)
                        this.Resources.MergedDictionaries.Add(resDict);


                    var netInfomanResDict = ResourceHelper.FindDictionary(System.Reflection.Assembly.GetExecutingAssembly(), (file, name) => System.Text.RegularExpressions.Regex.IsMatch(name, "StringResources_" + culture + @"-\w{2}.baml", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                    if (netInfomanResDict != null)
                        this.Resources.MergedDictionaries.Add(netInfomanResDict);
                }
                catch (Exception e)
                {
                    // A load error only warns; the app keeps running with the strings already
                    // loaded.
                    MessageBox.Show("Can not load Resource!" + Environment.NewLine + e.Message, "Error!");
                }
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            // Flushes and closes the trace listeners, including the log file opened by the trace
            // switch.
            Trace.Close();
        }

        /// <summary>
        /// Runs for exceptions that no other handler caught, on whichever thread threw them; under
        /// a debugger it returns at once so the debugger can break instead.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
                return;

            try
            {
                string memDumpMessage = "";
                // Reports go to a PanicReport folder under the settings directory, which is
                // created if it is missing.
                var dumpDir = Path.Combine(GetApplicationSettingsDir(), "PanicReport");
                if (!Directory.Exists(dumpDir))
                    Directory.CreateDirectory(dumpDir);
                // The name runs minutes, hours, day, month, year; two crashes in the same minute
                // get the same name, and WriteAllText replaces the earlier report.
                var fileName = DateTime.Now.ToString("mm_HH_dd_MM_yyyy");
                var path = Path.Combine(dumpDir, fileName + ".err");
                var memDumpFile = Path.Combine(dumpDir, fileName + ".dmp");
                // Starts as the dump path and is replaced by the error text if dumping fails, so
                // the report says either where the dump is or why there is none.
                memDumpMessage = memDumpFile;
                try
                {
                    Memorydump.DumpCurrentException(memDumpFile);
                }
                catch (Exception ex)
                {
                    memDumpMessage = ex.Message;
                }


                // The report sections are info, Exception, RegInfo and Dump; each lambda builds
                // the text of its section.
                var dic = new Dictionary<string, string>();
                dic.Add("info", () =>
                {
                    var info = new Dictionary<string, string>();
                    info.Add("Exe", Process.GetCurrentProcess().MainModule.FileName);
                    info.Add("Startparameter", string.Join(" ", Environment.GetCommandLineArgs()));
                    var v = Assembly.GetExecutingAssembly().GetName().Version;
                    info.Add("Version", v.ToString());
                    // Build counts whole days added to the base date, and Revision counts
                    // two-second steps, so Revision 1800 adds one hour.
                    info.Add("Builddate", new DateTime(2000, 1, 1).Add(new TimeSpan(TimeSpan.TicksPerDay * v.Build + // days since 1 January 2000
                                                TimeSpan.TicksPerSecond * 2 * v.Revision))// seconds since midnight,
                                                .ToString());
                    info.Add("MemDump", memDumpMessage);
                    return string.Join(Environment.NewLine, info.Select(p => "  " + p.Key + ": " + p.Value));
                });
                dic.Add("Exception", e.ExceptionObject.ToString());
                dic.Add("RegInfo", () =>
                {
                    // With no registration form available, this section reads N/A.
                    var reg = Registrierung.Net45.Registrierung.LastCheckedRegForm;
                    if (reg == null)
                        return "N/A";
                    var dashBoard = new Dictionary<string, string>()
                    {
                        { "Software", reg.Softwarename },
                        { "Kundenummer", reg.Kundennummer.ToString()},
                        { "Name", reg.Name },
                        { "Standort", reg.Standort },
                        { "E-Mail", reg.EMail },
                        { "Telefon", reg.Telefon }
                    };
                    return string.Join(Environment.NewLine, dashBoard.Select(p => "  " + p.Key + ": " + p.Value));
                });

                dic.Add("Dump", () =>
                {
                    try
                    {
                        // The dumper writes into memory; Position is reset before reading,
                        // otherwise ReadToEnd would start at the end and return nothing. The text
                        // is read back as UTF-16.
                        using (MemoryStream stream = new MemoryStream())
                        {
                            NetInfomanDumper.Dump(stream);

                            StreamReader reader = new StreamReader(stream, Encoding.Unicode);

                            stream.Position = 0;
                            return reader.ReadToEnd();
                        }
                    }
                    catch (Exception dumpException)
                    {
                        // A dump failure puts its message in the report instead of losing the
                        // other sections.
                        return dumpException.Message;
                    }
                });




                // Each section becomes its key, a colon and a line break, followed by its text,
                // with two blank lines between sections.
                var s = string.Join(Environment.NewLine + Environment.NewLine + Environment.NewLine, dic.Select(p => p.Key + ": " + Environment.NewLine + p.Value));
                File.WriteAllText(path, s);

                string message = "";
                // Any culture name containing "de" gets the German text.
                if (CultureInfo.CurrentCulture.Name.ToLower().Contains("de"))
                    message = "Ein unbehandelter Fehler ist aufgetreten!" + Environment.NewLine +
                                            "Ein Crashreport wurde unter '" + path + "' erstellt. Soll dieser an den Entwickler gesendet werden?";
                else
                    message = "A unhandled exception has occurred!" + Environment.NewLine +
                                            "A report file was created at '" + path + "'. Do you want to send it to the developer?";
                // Yes is the default button, so pressing Enter sends the report.
                if (MessageBox.Show(message,
                                        "Error", MessageBoxButton.YesNo, MessageBoxImage.Error, MessageBoxResult.Yes)
                        == MessageBoxResult.Yes)
                {
                    try
                    {
                        // Only matters if a debugger attached after the check at the top of the
                        // handler.
                        if (Debugger.IsAttached)
                        {
                            MessageBox.Show("Sending Disabled in Debug!", "Debug", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        // Posts the whole report text as the form fields application and message;
                        // a network error goes to the catch and shows a failure notice.
                        using (WebClient wc = new WebClient())
                        {

                            var data = new System.Collections.Specialized.NameValueCollection();
                            data.Add("application", "InfomanBearbeiten");
                            data.Add("message", s);

                            wc.UploadValues("https://errorreports.example/errorreportmailer.php", data);
                        }

                        if (CultureInfo.CurrentCulture.Name.ToLower().Contains("de"))
                            MessageBox.Show("Der Entwickler wurde über das Problem Informieren.", "Ok", MessageBoxButton.OK, MessageBoxImage.Information);
                        else
                            MessageBox.Show("The developer was informed about this Problem!", "Ok", MessageBoxButton.OK, MessageBoxImage.Information);

                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Unable to Contact Developer! Please inform the software Developer about this Problem!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Debug runs keep window-state files in a WStates subfolder beside the executable;
        /// otherwise the files sit directly in the settings directory. There is one file per window
        /// type, named by its full type name plus .dat.
        /// </summary>
        private static string GenerateSaveWindowStatesFileName(Window wind)
        {
            var path = GetApplicationSettingsDir();
            if (Debugger.IsAttached)
                path = Path.Combine(path, "WStates");
            return Path.Combine(path, wind.GetType().ToString() + ".dat");
        }

        /// <summary>
        /// Under a debugger this is the executable's folder; otherwise it is a folder under local
        /// app data named by the checked registration's software name, or by the executable name
        /// when no form is available.
        /// </summary>
        private static string GetApplicationSettingsDir()
        {
            if (Debugger.IsAttached)
                return Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            var basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Selritia-Software");
            var form = Registrierung.Net45.Registrierung.LastCheckedRegForm;
            if (form != null)
                return Path.Combine(basePath, form.Softwarename);
            else
                return Path.Combine(basePath, Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName));
        }

        private static void ShowAboutWindowCommandAction()
        {
            // Shown modally, so the command blocks until the window closes.
            new About().ShowDialog();
        }

        private static void ShowEditSettingsWindowCommandAction()
        {
            new SettingsDialog().ShowDialog();
        }

        private void DoStartup(bool splashScreenWasOpenedByThis)
        {
            // A positive font size replaces the FontSizeKey resource; zero or a negative value
            // keeps the value from XAML.
            if (StartParameter.FontSize > 0.0)
                Resources["FontSizeKey"] = StartParameter.FontSize;

            // Without a module name the user picks one through ModuleSelect, but only when a
            // window will be created.
            if (string.IsNullOrEmpty(StartParameter.RunApplication) && !StartParameter.DoNotCreateWindowOnStart)
                StartParameter.RunApplication = ModuleSelect.Select();
            if (!StartParameter.DoNotCreateWindowOnStart)
                StartMainWindow();
            else
            {
                // With no window to activate, nothing else would close the splash, so it is closed
                // here if this start opened it.
                if (splashScreenWasOpenedByThis)
                    SplashScreen.CloseSplashScreen();
            }
            // The update check starts after the window is shown or skipped, using IstKasse and the
            // INI path from the start parameters.
            UpdateChecker.LoadAsync(StartParameter.IstKasse, StartParameter.InitConfig.IniFile);
        }

        private void FindAndSetMainWindowModule()
        {
            // Takes the first Window type in GetTypes order whose ApplicationModule Name contains
            // RunApplication, ignoring case, so "edit" matches a Name such as "InfoEdit". A null
            // or empty RunApplication matches the first marked window.
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (type.IsDefined(typeof(ApplicationModule)))
                {
                    if (type.IsSubclassOf(typeof(Window)) || type == typeof(Window))
                    {
                        ApplicationModule atrib = (ApplicationModule)type.GetCustomAttribute(typeof(ApplicationModule));
                        if (atrib.Name.IndexOf(StartParameter.RunApplication ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // Under a debugger, construction errors propagate. Otherwise the error
                            // is shown and MainWindow keeps its previous value.
                            if (Debugger.IsAttached)
                                MainWindow = (Window)Activator.CreateInstance(type);
                            else
                            {
                                try
                                {
                                    MainWindow = (Window)Activator.CreateInstance(type);
                                }
                                catch (Exception e)
                                {
                                    MessageBox.Show(e.Message);
                                }
                            }
                            return;
                        }
                    }
                }
            }
            // No match leaves MainWindow null, which StartMainWindow reports as a missing module.
            MainWindow = null;
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            // Unsubscribes first so that only the first activation closes the splash; Activate
            // then brings the main window to the front once the splash has gone.
            MainWindow.Activated -= MainWindow_Activated;

            SplashScreen.CloseSplashScreen();
            MainWindow.Activate();
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            // Normally, closing the main window ends the application; when windows are created on
            // demand, only the reference is cleared and the host keeps running.
            if (!StartParameter.DoNotCreateWindowOnStart)
                Application.Current.Shutdown();
            else
                MainWindow = null;
        }

        private void StartMainWindow()
        {
            SplashScreen.SetStatusText("Starting Window...");
            MainWindow = new Window();
            // Replaces the Window just assigned with the found module window, or with null when
            // none matches.
            FindAndSetMainWindowModule();
            if (MainWindow == null)
            {
                // DoStartup calls StartMainWindow only when DoNotCreateWindowOnStart is false, so
                // from there this path exits the process.
                MessageBox.Show(FindString("modulNichtGefunden"), FindString("fehler"), MessageBoxButton.OK, MessageBoxImage.Error);
                if (!StartParameter.DoNotCreateWindowOnStart)
                    Environment.Exit(0);
            }
            else
            {
                // Both handlers are attached before Show, so the first activation closes the
                // splash and closing the window follows the rules in MainWindow_Closed.
                MainWindow.Activated += MainWindow_Activated;
                MainWindow.Closed += MainWindow_Closed;

                MainWindow.Show();
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : NetInfomanWindow
    {
        public About()
        {
            InitializeComponent();
            // datumBis shows the current year; the version and build date come from the assembly
            // version, decoded as in the crash report.
            this.datumBis.Text = DateTime.Now.Year.ToString();
            var v = Assembly.GetExecutingAssembly().GetName().Version;

            var d = new DateTime(2000, 1, 1).Add(new TimeSpan(TimeSpan.TicksPerDay * v.Build + // days since 1 January 2000
                                                            TimeSpan.TicksPerSecond * 2 * v.Revision));// seconds since midnight
            this.buildDateTextBlock.Text = d.ToShortDateString();
            this.versionTextBlock.Text = v.ToString();
        }
    }

    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
            // Each new instance becomes Current; OpenSplashScreen constructs it on the splash
            // thread.
            Current = this;
        }

        /// <summary>
        /// Shared across threads: set on the splash thread, read by the startup thread, and cleared
        /// when the window closes.
        /// </summary>
        public static SplashScreen Current { get; private set; }

        /// <summary>
        /// OpenSplashScreen shows nothing unless this is true; InitInfomanBearbeiten sets it when
        /// asked for a splash.
        /// </summary>
        public static bool ShowEnabled { get; set; }

        public string StatusText
        {
            get
            {
                var d = "";
                // Dispatcher.Invoke runs on the splash thread and waits, so callers on any thread
                // can read or set the text.
                Dispatcher.Invoke(() => d = status.Text);
                return d;
            }
            private set
            {
                Dispatcher.Invoke(() => status.Text = value);
            }
        }

        public static void CloseSplashScreen()
        {
            // Does nothing when no splash is open; otherwise the window is closed on its own
            // thread, directly if already there or else through its dispatcher.
            if (Current == null)
                return;
            if (Current.Dispatcher.CheckAccess())
                Current.Close();
            else
                Current.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(Current.Close));
        }

        public static void OpenSplashScreen()
        {
            if (!ShowEnabled)
                return;
            // Only one splash at a time; a second call returns while the first window is still
            // open.
            if (Current != null)
                return;

            bool isOpen = false;
            // The splash runs on its own STA thread with its own dispatcher loop, so it keeps
            // painting while the main thread loads; as a background thread it does not keep the
            // process alive.
            Thread l = new Thread((ThreadStart)(() =>
            {
                Current = new SplashScreen();
                Current.Closed += (s, e) =>
                {
                    // Closing stops that dispatcher, which ends the thread's loop, and clears
                    // Current so that a later OpenSplashScreen can show a new window.
                    Current.Dispatcher.InvokeShutdown();
                    Current = null;
                };

                Current.Loaded += (s, e) =>
                {
                    isOpen = true;
                };
                Current.Show();
                System.Windows.Threading.Dispatcher.Run();
            }));
            l.SetApartmentState(ApartmentState.STA);

            l.IsBackground = true;
            l.Start();

            // Blocks the calling thread until the splash window has been loaded, so status text
            // set right after this call has a window to go to. Loading does not depend on the
            // window receiving focus.
            while (!isOpen)
            {
                Thread.Sleep(10);
            }
        }

        public static void SetStatusText(string text)
        {
            // Ignored when no splash is open, so startup code can call it unconditionally.
            if (Current != null)
                Current.StatusText = text;
        }
    }

    /// <summary>
    /// Marks a window class as a startable module whose Name FindAndSetMainWindowModule matches
    /// against the requested application; Inherited = false means a subclass is matched only if it
    /// carries its own attribute.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class ApplicationModule : System.Attribute
    {
        public ApplicationModule(string name, string resourceNameKey)
        {
            this.Name = name;
            ResourceKey = resourceNameKey;
        }

        public string Name { get; private set; }

        public string ResourceKey { get; private set; }
    }
}
