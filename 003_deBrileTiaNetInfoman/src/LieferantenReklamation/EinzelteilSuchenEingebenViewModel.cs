/*
 * Backs the part search dialog. The first read of Einzelteile with a supplier set starts a
 * background task. That task reads the parts database in blocks, looks up each valid part's
 * description, and keeps parts whose description carries the supplier and, if one is set, the
 * goods group. It publishes the list when finished and reports its position through Progress and
 * MaxProgress. Changing Lieferant or Warengruppe clears the list so the next read reloads it.
 * Setting Identnummer, typed or copied from a chosen part, marks the matching entry in the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

using LSCore = de.BrileTia.Core;
using LSDialogs = de.BrileTia.Metro.Dialogs;
using LSInfoman = de.BrileTia.Infoman;
using LSInfomanDBA = de.BrileTia.Infoman.DBA;
using LSUIDialogs = de.BrileTia.UI.Dialogs;
using de.BrileTia.Infoman.DBA.WPF;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
    public class EinzelteilSuchenEingebenViewModel: LSCore.UI.NotifyBase
    {
        #region Public Properties
        public string ArtikelFormatString
        {
            get
            {
                // Read once from the start parameters and cached; every list entry created by a
                // load uses this format.
                if (_ArtikelFormatString == null)
                    _ArtikelFormatString = App.StartParameter.ArtikelStringFormat;
                return _ArtikelFormatString;
            }
        }
        public ObservableCollection<EinzelteilSuchenEinzelteil> Einzelteile
        {
            get
            {
                // With supplier 0 this stays null. Otherwise the first get returns the empty
                // collection LoadEinzeilteile creates, and the task later replaces it through the
                // setter, which raises the change.
                if (_Einzelteile == null && Lieferant > 0) LoadEinzeilteile();
                return _Einzelteile;
            }
            set
            {
                _Einzelteile = value;
                RaisePropertyChanged("Einzelteile");
            }
        }
        public string Identnummer
        {
            get => _Identnummer;
            set
            {
                _Identnummer = value;
                // SelectET runs before the notifications so the list marks already match the new
                // number when OkEnabled is re-read.
                SelectET();
                RaisePropertyChanged("OkEnabled");
                RaisePropertyChanged("Identnummer");
            }
        }
        public int Lieferant
        {
            get => _Lieferant;
            set
            {
                _Lieferant = value;
                // Clearing the list makes the next read of Einzelteile start a fresh load for the
                // new supplier.
                Einzelteile = null;
                RaisePropertyChanged("Lieferant");
            }
        }

        public int MaxProgress
        {
            get => _MaxProgress;
            set
            {
                _MaxProgress = value;
                RaisePropertyChanged("MaxProgress");
            }
        }
        /// <summary>
        /// OK requires a part number, typed or taken from the part selected in the list.
        /// </summary>
        public bool OkEnabled { get => !string.IsNullOrWhiteSpace(Identnummer); }

        public int Progress
        {
            get => _Progress;
            set
            {
                _Progress = value;
                RaisePropertyChanged("Progress");
            }
        }
        public Einzelteil SelectedEinzelteil
        {
            get => _SelectedEinzelteil;
            set
            {
                _SelectedEinzelteil = value;
                // Choosing a part copies its number into Identnummer, which marks it in the list;
                // a null selection keeps the last number.
                if (value != null) Identnummer = value.Nummer.ToString();
                RaisePropertyChanged("SelectedEinzelteil");
            }
        }
        public int Warengruppe
        {
            get => _Warengruppe;
            set
            {
                _Warengruppe = value;
                Einzelteile = null;
                RaisePropertyChanged("Warengruppe");
            }
        }
        #endregion

        #region constructor
        public EinzelteilSuchenEingebenViewModel()
        {
        }
        #endregion

        private int _MaxProgress = 1;
        private string _ArtikelFormatString;
        /// <summary>
        /// Records requested per ReadBlock call; a block shorter than this ends the read loop.
        /// </summary>
        public const int ReadBlockSite = 1024;
        private ObservableCollection<EinzelteilSuchenEinzelteil> _Einzelteile;
        private string _Identnummer;
        private int _Lieferant;
        private int _Progress;
        private Einzelteil _SelectedEinzelteil;
        private int _Warengruppe;
        private CancellationTokenSource cancelTokenSource;

        #region Private Methods
        /// <summary>
        /// Cancels at most once per source; the running task notices at its next part and returns.
        /// </summary>
        public void CancelLoading()
        {
            if (cancelTokenSource != null && !cancelTokenSource.IsCancellationRequested)
                cancelTokenSource.Cancel();
        }

        private void LoadEinzeilteile()
        {
            // Assigned before the task starts so further reads of Einzelteile see a non-null list
            // and do not start a second load.
            _Einzelteile = new ObservableCollection<EinzelteilSuchenEinzelteil>();
            // Any earlier load is cancelled before its source is replaced, so two loads never fill
            // results at the same time.
            CancelLoading();
            cancelTokenSource = new CancellationTokenSource();
            CancellationToken loadToken = cancelTokenSource.Token;
            Task.Factory.StartNew(() =>
            {
                // The token is taken before the task starts, so each load checks only its own
                // source, even after a later reload has created a new one.
                CancellationToken token = loadToken;
                // The database size is both the progress bar maximum and an upper bound for the
                // block loop below.
                MaxProgress = LSInfomanDBA.EinzelteileDBA.GetSize();
                IntPtr ptrET = LSInfomanDBA.EinzelteileDBA.OeffneDatenbank();
                IntPtr ptrBez = LSInfomanDBA.Bezlib.OeffneDatebank();
                try
                {
                    int start = 0;
                    int bezHeade = LSInfomanDBA.Bezlib.GetSize();
                    List<LSInfomanDBA.EINZELTEIL> blockList = null;
                    ObservableCollection<EinzelteilSuchenEinzelteil> result = new ObservableCollection<EinzelteilSuchenEinzelteil>();
                    Dictionary<int, LSInfomanDBA.BEZEICHNUNG> bezDict = new Dictionary<int, LSInfomanDBA.BEZEICHNUNG>();
                    do
                    {
                        blockList = LSInfomanDBA.EinzelteileDBA.ReadBlock(ptrET, start, ReadBlockSite);
                        for (int i = 0; i < blockList.Count; i++)
                        {
                            // Returning here still runs the finally block that closes both
                            // databases, but it skips publishing the result and the progress reset
                            // below.
                            if (token.IsCancellationRequested) return;
                            int nr = start + i;
                            Progress = nr;
                            LSInfomanDBA.EINZELTEIL et = blockList[i];
                            // Only parts with the lowest flag bit set and a description number
                            // from 1 to the description count are looked up; other parts are
                            // skipped.
                            if (((int)et.flags & 1) == 1 && 
                                et.bezeichnung > 0 && 
                                et.bezeichnung <= bezHeade)
                            {
                                // Descriptions are cached by number, so parts sharing a
                                // description read it from the database once.
                                if (!bezDict.ContainsKey(et.bezeichnung))
                                    bezDict.Add(et.bezeichnung, LSInfomanDBA.Bezlib.ReadBezeichnung(ptrBez, et.bezeichnung));
                                LSInfomanDBA.BEZEICHNUNG bez = bezDict[et.bezeichnung];
                                // merkmale[7] must equal the supplier; a goods group of 0 accepts
                                // any merkmale[1].
                                if (bez.merkmale[7] == Lieferant && 
                                    (Warengruppe == 0 || bez.merkmale[1] == Warengruppe))
                                result.Add(new EinzelteilSuchenEinzelteil(et, nr)
                                {
                                    ArtikelNameFormat = ArtikelFormatString,
                                    ArtikelNameFormatLangtexte = true,
                                });
                            }
                        }
                        // Example: 2500 records give blocks of 1024, 1024 and 452; the short third
                        // block ends the loop. The loop also stops once start passes MaxProgress.
                        start += blockList.Count;
                    }
                    while(ReadBlockSite == blockList.Count && start <= MaxProgress);
                    // The finished list is published in one step through the setter, from the
                    // worker thread.
                    Einzelteile = result;
                }
                catch (Exception ex)
                {
                    // After an error the dialog keeps the empty collection created at the start of
                    // the load.
                    LSDialogs.MetroMessageBox.Show(App.FindString("fehlerBeimLaden", ex.Message), App.FindString("fehler"), LSDialogs.MetroMessageBoxButton.OK);
                }
                finally
                {
                    LSInfomanDBA.EinzelteileDBA.SchliesseDatenbank();
                    LSInfomanDBA.Bezlib.SchliesseDatenbank();
                }
                // Reached after success or error, but not after cancellation.
                Progress = 0;
                MaxProgress = 1;
            }, cancelTokenSource.Token);
        }
        
        private void SelectET()
        {
            // Reading the property here can itself start a load when no list exists yet.
            if (Einzelteile == null) return;
            foreach (EinzelteilSuchenEinzelteil et in Einzelteile)
            {
                // Compares ignoring case. Non-matching entries are cleared only if they were
                // marked, so unchanged entries raise no notifications.
                if(et.Nummer.ToString().ToLower() == Identnummer.ToLower())
                    et.IsSelected = true;
                else if (et.IsSelected) 
                    et.IsSelected = false;

            }
        }
        #endregion
    }
    /// <summary>
    /// List entry that adds an observable IsSelected flag to a part, used to mark the entry
    /// matching the entered number.
    /// </summary>
    public class EinzelteilSuchenEinzelteil : Einzelteil
    {
        public EinzelteilSuchenEinzelteil(LSInfomanDBA.EINZELTEIL et, int nummer): base(et, nummer)
        {}
        #region propertly IsSelected

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        #endregion
    }
}
