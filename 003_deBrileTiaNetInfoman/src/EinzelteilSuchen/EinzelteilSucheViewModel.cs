/*
 * Searches every used part in the cached database on a background task while a modal progress
 * dialog blocks the caller. The search command sets IsSearching and scans the entries with
 * Parallel.ForEach. It gathers matches into a new list, up to AnzeigeLimit, and publishes that
 * list through Einzelteile once the scan ends. A match is found by walking each part's public
 * properties recursively and comparing their uppercased text with the uppercased SuchText. The
 * dialog is closed whether the search ends normally, by cancel or by error, which lets ShowDialog
 * return and IsSearching be reset.
 */
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;

namespace de.BrileTia.NetInfoman.EinzelteilSuchen
{
    public class EinzelteilSucheViewModel : NotifyBase
    {
        private CacheDBCollection _DBs;
        private ObservableCollection<Einzelteil> _Einzelteile;
        private bool _IsSearching;
        private int _MaxEntries;
        private RelayICommand _SearchCommand;
        private string _SuchText;
        /// <summary>
        /// The default limit is 100 hits; null means no limit, and then every match is collected.
        /// </summary>
        private int? _AnzeigeLimit = 100;

        public int? AnzeigeLimit
        {
            get
            {
                return this._AnzeigeLimit;
            }
            set
            {
                this._AnzeigeLimit = value;
                this.RaisePropertyChanged("AnzeigeLimit");
            }
        }

        public CacheDBCollection DBs
        {
            get
            {
                // The cache collection is created once, on first access. When the start parameters
                // leave the values unset, entries age out after one minute and memory is capped at
                // 50,000,000 bytes.
                if (this._DBs == null)
                    this._DBs = CacheDBCollection.Create(new CacheOptions()
                    {
                        IsEnabled = true,
                        MaxAge = new TimeSpan?(App.StartParameter.CacheOptions.MaxAge.GetValueOrDefault(TimeSpan.FromMinutes((double) 1))),
                        MemoryLimitByte = new int?(App.StartParameter.CacheOptions.MemoryLimitByte.GetValueOrDefault(50000000))
                    });
                return this._DBs;
            }
        }

        public ObservableCollection<Einzelteil> Einzelteile
        {
            get
            {
                return this._Einzelteile;
            }
            set
            {
                this._Einzelteile = value;
                this.RaisePropertyChanged("Einzelteile");
            }
        }

        public bool IsSearching
        {
            get
            {
                return this._IsSearching;
            }
            set
            {
                this._IsSearching = value;
                this.RaisePropertyChanged("IsSearching");
            }
        }

        public int MaxEntries
        {
            get
            {
                return this._MaxEntries;
            }
            set
            {
                this._MaxEntries = value;
                this.RaisePropertyChanged("MaxEntries");
            }
        }

        public System.Windows.Input.ICommand SearchCommand
        {
            get
            {
                if (this._SearchCommand == null)
                    this._SearchCommand = new RelayICommand(cp =>
                    {
                        // Further commands are ignored while a search runs; the flag is reset only
                        // after the dialog closes.
                        if (this.IsSearching)
                            return;
                        this.IsSearching = true;
                        ProgressDialog progress = new ProgressDialog();
                        // The scan runs on a pool thread so that progress.ShowDialog below can
                        // block modally; the Close in the finally block is what ends that wait.
                        Task.Run((Action)(() =>
                        {
                            // Clears the previous result so the view shows nothing during the
                            // search; the new list is assigned only after the scan.
                            this.Einzelteile = (ObservableCollection<Einzelteil>)null;
                            try
                            {
                                int dbMax = this.DBs.Einzelteile.MaxSize;
                                int num = this.AnzeigeLimit ?? dbMax;
                                ObservableCollection<Einzelteil> liste = new ObservableCollection<Einzelteil>();
                                // MaxEntries reports the database size, not the number of hits.
                                this.MaxEntries = dbMax;
                                this.DBs.UseNestedDataLoader((Action<EinzelteilNestedDataLoader>)(loader =>
                                {
                                    progress.Max = (long) dbMax;
                                    int itemsDone = 0; // Zählt die fertigen Items (für den Fortschrittsbalken)
                                    // The search text is uppercased once here, and MatchesSearch
                                    // uppercases each value, so "abc" finds "ABC". A null SuchText
                                    // stays null and counts as blank below.
                                    string suchText = this.SuchText?.ToUpper();
                                    object counterLock = new object();
                                    object listAddLock = new object();
                                    try
                                    {
                                        // Entries are processed in parallel, so hits may be added
                                        // in an order other than the database order.
                                        Parallel.ForEach(DBs.Einzelteile, (entry, state) =>
                                        {
                                            if (progress.IsCanceled)
                                            {
                                                state.Break();
                                                return;
                                            }
                                            EINZELTEIL einzelteil = entry.Value;
                                            // Unused slots are skipped, but they are still counted
                                            // for the progress bar, because the increment below
                                            // runs for every entry reached.
                                            if (einzelteil.IsUsed)
                                            {
                                                Einzelteil item = new Einzelteil(einzelteil, entry.Key);
                                                loader.LoadDate(item);
                                                // A blank search text matches every used part, so
                                                // the list then holds the first AnzeigeLimit parts
                                                // reached.
                                                if (string.IsNullOrWhiteSpace(suchText) || MatchesSearch(item, suchText))
                                                {
                                                    // The lock keeps the count check and the Add
                                                    // together. Break lets iterations that have already
                                                    // started finish, so without the lock, concurrent
                                                    // adds could push the list past the limit.
                                                    lock (listAddLock)
                                                    {
                                                        // After cancel, hits are no longer added, and the
                                                        // loop is stopped at the start of the next iteration.
                                                        if (!progress.IsCanceled && (AnzeigeLimit == null || liste.Count < AnzeigeLimit))
                                                            liste.Add(item);

                                                        // With a limit of 100, the iteration that adds the
                                                        // 100th hit calls Break; iterations still running
                                                        // afterwards take the lock but add nothing.
                                                        if (AnzeigeLimit != null && liste.Count >= AnzeigeLimit) // Prüft ob das Limit schon erreicht worden ist
                                                        {
                                                            state.Break(); // Break aus ForEach Loop
                                                        }
                                                    }
                                                }
                                            }
                                            // Interlocked gives each entry its own count across
                                            // threads, so exactly one iteration sees each multiple
                                            // of 2500.
                                            int done = Interlocked.Increment(ref itemsDone);
                                            if (done % 2500 == 0) // 2500 nur als Größenordnung, um am Ende alles einzuberechnen.
                                            {
                                                // The lock serialises writes to progress.Value from
                                                // the parallel iterations; at the 5000th entry, for
                                                // example, the bar is set to 4999.
                                                lock (counterLock)
                                                {
                                                    progress.Value = (long)(done - 1); // Gehe mit dem Wert immer einen Schritt zurück, um am Ende den Balken nur bis zum letzten erfolgten Befehl zu füllen
                                                }
                                            }
                                        });
                                    }
                                    catch (OperationCanceledException) { }
                                }));
                                // This line is also reached after a cancel or a limit break, and
                                // an OperationCanceledException from the loop is swallowed, so the
                                // hits gathered so far are still published.
                                this.Einzelteile = liste;
                            }
                            catch (Exception ex)
                            {
                                // Errors from the parallel loop arrive wrapped in an
                                // AggregateException; only the message of its first inner
                                // exception is shown, one level deep.
                                if (ex is AggregateException)
                                    ex = ex.InnerException;
                                MetroMessageBox.Show((object)App.FindString("fehlerBeiDerSuche", new object[1]
                                {
                    (object) ex.Message
                                }), App.FindString("fehler"), MetroMessageBoxButton.OK, new System.Windows.MessageBoxImage?(), System.Windows.WindowStartupLocation.CenterOwner, true, false, (string)null, (string)null, (string)null, (string)null, (System.Collections.Generic.IList<de.BrileTia.UI.Dialogs.KeyAction>)null, (System.Windows.Window)null);
                            }
                            finally
                            {
                                // Closing here ends the ShowDialog wait after success, cancel and
                                // error alike.
                                progress.Close();
                            }
                        }));
                        progress.ShowDialog();
                        this.IsSearching = false;
                    });
                return (System.Windows.Input.ICommand)this._SearchCommand;
            }
        }

        public string SuchText
        {
            get
            {
                return this._SuchText;
            }
            set
            {
                this._SuchText = value;
                this.RaisePropertyChanged("SuchText");
            }
        }

        // The method checks if the object contains the search word
        private static bool MatchesSearch(object obj, string text)
        {
            // A null value never matches, which also stops the recursion at null properties.
            if (obj == null)
                return false;

            // Only these types are compared by their text; any other type is searched through its
            // own public properties instead.
            if (obj is int || obj is string || obj is double || obj is float || obj is long || obj is DateTime)
                return obj.ToString()?.ToUpper()?.IndexOf(text) >= 0;

            // iterates all properties of the object if the object contains the searchword
            foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are skipped because they need arguments, and SyncRoot is skipped by
                // name. Each remaining value is searched recursively, so a match anywhere in the
                // object graph returns true at once.
                if (property.CanRead && property.Name != "SyncRoot" && property.GetMethod.GetParameters().Length == 0 && MatchesSearch(property.GetValue(obj), text))
                    // if so, returns true
                    return true;
            }
            return false;
        }
    }
}
