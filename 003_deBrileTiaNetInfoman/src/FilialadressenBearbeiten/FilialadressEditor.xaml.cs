/*
 * Provides the branch editor window and its view model. The window code only closes itself, closes
 * the selection flyout and hands vModel to the shared import and export service entries. The view
 * model lists branches from DBManagerBase.Current.MmlibFiliale, filtered by the search text.
 * Selecting one loads its full record from FilialDBA and watches it for edits. Saving writes the
 * list record, the branch record and the branch's active flag, which is one character in the INI
 * value aktivefilialen of section BEWEGUNG. The export command reads that same value and writes
 * one CSV row for each branch flagged '1'.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.IO;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Infoman.LSTaz;
using de.BrileTia.Metro.Controls;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.NetInfoman.Controls;
using de.BrileTia.UI;
using de.BrileTia.UI.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.FilialadressenBearbeiten
{
    /// <summary>
    /// Interaktionslogik für FilialadressEditor.xaml
    /// </summary>
    [ApplicationModule("FilialadressEditor", "filialdatenBearbeiten")]
    [AboutButton]
    [SettingsButton]
    public partial class FilialadressEditor : NetInfomanWindow
    {
        public FilialadressEditor()
        {
            InitializeComponent();
        }

        public override uint GetTutorialVersion => 1;

        /// <summary>
        /// Both entries get vModel, so import and export act on the records of this editor's view
        /// model.
        /// </summary>
        protected override IEnumerable<NetInfomanWindowServiceEntry> GetServiceCommands()
        {
            return new NetInfomanWindowServiceEntry[]
            {
                MultiUseServiceEntries.LSImPoRtMerkmal(import, import, null, vModel),
                MultiUseServiceEntries.LSExPoRtMerkmal(export, export, vModel)
            };
        }

        private void FooterControl_CloseClicked(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A double-click on a list entry only closes the selection flyout. It neither changes nor
        /// saves the branch.
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            vModel.FlyoutIsOpen = false;
        }
    }

    public class FilialadressEditorViewModel : MerkmalAuswahlViewModelBase
    {
        public CancellationTokenSource mapCancelToken;

        private const double DefaultLocationZoom = 17.0;

        private RelayICommand _CloseFlyoutCommand;
        private RelayICommand _ExportCommand;
        private Filiale _Filiale;
        private bool? _FilialeIstAktiv;
        private string _FilialSuche;
        private bool _FlyoutIsOpen;
        private double _MapZoomLevel;
        private RelayICommand _OpenSelectFilialenCommand;
        /// <summary>
        /// The base is bound to MERKMALTYPE.FILIALE. The flyout starts open at run time but stays
        /// closed in the designer. The handler registered last loads the full branch record each
        /// time the selection changes.
        /// </summary>
        public FilialadressEditorViewModel() : base(MERKMALTYPE.FILIALE)
        {
            if (!this.IsInDesignMode())
                _FlyoutIsOpen = true;
            EnableEditCopy = true;
            NotifyOnUnsavedChanges = true;
            SelectFirstOrNoneOnLoad = true;
            SelectedItemChanged += FilialadressEditorViewModel_SelectedItemChanged;
        }
        /// <summary>
        /// Each command is created on first access and then reused, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand CloseFlyoutCommand
        {
            get
            {
                if (_CloseFlyoutCommand == null)
                    _CloseFlyoutCommand = new RelayICommand(p => FlyoutIsOpen = false);
                return _CloseFlyoutCommand;
            }
        }
        public ICommand ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                    _ExportCommand = new RelayICommand(p =>
                                                        {
                                                            // Cancelling the save dialog ends the command before
                                                            // any file is opened.
                                                            SaveFileDialog sfd = new SaveFileDialog();
                                                            sfd.Filter = App.FindString("fileFilterExport");
                                                            sfd.FileName = "STORES.csv";
                                                            if (sfd.ShowDialog() != true)
                                                                return;

                                                            try
                                                            {
                                                                // aktivefilialen holds one character per branch, and
                                                                // position i stands for branch number i + 1. With
                                                                // "0110", only branches 2 and 3 are exported.
                                                                string aktiveFilialen = App.StartParameter.IniFile.ReadValue("BEWEGUNG", "aktivefilialen") ?? string.Empty;

                                                                // FileMode.Create replaces an existing file.
                                                                // Encoding.UTF8 makes the StreamWriter write a byte
                                                                // order mark before the header.
                                                                using (var sw = new StreamWriter(new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write), Encoding.UTF8))
                                                                {
                                                                    // The header titles come from resources in the same
                                                                    // order as the property names below. Rows are
                                                                    // written by position, so both lists must change
                                                                    // together.
                                                                    sw.WriteLine(string.Join(";",
                                                                                             App.FindResourceStringArray(
                                                                                                 "filialID",
                                                                                                 "filialName",
                                                                                                 "adresse",
                                                                                                 "plz",
                                                                                                 "ort",
                                                                                                 "telefon",
                                                                                                 "fax",
                                                                                                 "eMail",
                                                                                                 "oeffnungszeiten",
                                                                                                 "webseite",
                                                                                                 "laengengrad",
                                                                                                 "breitengrad",
                                                                                                 "sonderOeffnungszeiten",
                                                                                                 "waehrung",
                                                                                                 "logo",
                                                                                                 "bildFiliale",
                                                                                                 "hinweistextFuerTelefon",
                                                                                                 "parkmoeglichkeiten",
                                                                                                 "anfahrtPKW",
                                                                                                 "anfahrtOEVK",
                                                                                                 "lieferService",
                                                                                                 "montageservice",
                                                                                                 "zahlungsarten",
                                                                                                 "ansprechpartner",
                                                                                                 "clickCollect")));
                                                                    // Only public instance properties are matched
                                                                    // against these names.
                                                                    var propertyInfos = typeof(Filiale).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty,
                                                                                                                      "Nummer", "Filialname", "Strasse", "PLZ", "Ort", "Telefon",
                                                                                                                      "Fax", "EMail", "Oeffnungszeiten", "Webseite", "GEOPosLaenge",
                                                                                                                      "GEOPosBreite", "SonderOeffnungszeiten", "Waehrung",
                                                                                                                      "URLLogo", "URLBild", "HinweisTelefon", "Parkmoeglichkeiten",
                                                                                                                      "AnfahrtPKW", "AnfahrtOeffentlicheVerkehrsmittel", "Lieferservice",
                                                                                                                      "Montageservice", "Zahlungsarten", "Ansprechpartner", "ClickCollect");

                                                                    // The finally block closes FilialDBA again even when
                                                                    // reading a record or writing a row throws.
                                                                    var filialDBAHandle = FilialDBA.OpenDBA();
                                                                    try
                                                                    {
                                                                        // Only positions 0 to 99 are checked, so branch
                                                                        // numbers above 100 are never exported. Positions
                                                                        // past the end of the string count as inactive.
                                                                        for (int i = 0; i < (100); i++)
                                                                        {
                                                                            if (aktiveFilialen.Length > i && aktiveFilialen[i] == '1')
                                                                            {
                                                                                // Record numbers start at 1, hence i + 1 both for
                                                                                // reading and for the branch number.
                                                                                var filiale = new Filiale(FilialDBA.LeseRecord(i + 1), i + 1);

                                                                                var cols = propertyInfos.GetValues(filiale);
                                                                                for (int j = 0; j < cols.Length; j++)
                                                                                {
                                                                                    object col = cols[j];
                                                                                    // Column 0, the number, is written unescaped.
                                                                                    // Booleans become 1 or 0. Every other value is
                                                                                    // escaped for ';', so text that contains the
                                                                                    // separator stays in one column.
                                                                                    if (j == 0)
                                                                                        col = col.ToString();
                                                                                    else if (col is bool)
                                                                                        col = (bool)col ? 1 : 0;
                                                                                    else
                                                                                        col = CSVUtility.Escape(col.ToString(), ';');
                                                                                    sw.Write(col);
                                                                                    // The separator goes only between columns, so no row
                                                                                    // ends with ';'.
                                                                                    if (j < cols.Length - 1)
                                                                                        sw.Write(';');
                                                                                }
                                                                                sw.WriteLine();
                                                                            }
                                                                        }
                                                                    }
                                                                    finally
                                                                    {
                                                                        FilialDBA.CloseDBA();
                                                                    }
                                                                }

                                                                MetroMessageBox.Show(App.FindString("fertig"), App.FindString("export"));
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // Any failure, including a failure to open the file,
                                                                // ends in this message with the exception. Nothing
                                                                // is rethrown.
                                                                MetroMessageBox.Show(App.FindString("fehlerBeimExport", ex), App.FindString("fehler"));
                                                            }
                                                        });
                return _ExportCommand;
            }
        }
        public Filiale Filiale
        {
            get
            {
                return _Filiale;
            }
            set
            {
                _Filiale = value;
                RaisePropertyChanged("Filiale");
            }
        }
        /// <summary>
        /// Null means the flag has not been read yet. The getter reads the character at
        /// SelectedNummer - 1 once and caches the result. If the string is too short or reading
        /// fails, the exception is swallowed and the value stays null, which Save writes as '0'.
        /// </summary>
        public bool? FilialeIstAktiv
        {
            get
            {
                if (!_FilialeIstAktiv.HasValue)
                {
                    try
                    {
                        _FilialeIstAktiv = App.StartParameter.IniFile.ReadValue("BEWEGUNG", "aktivefilialen")[SelectedNummer - 1] == '1';
                    }
                    catch (Exception)
                    {
                    }
                }
                return _FilialeIstAktiv;
            }
            // Every assignment marks unsaved changes, including the reset to null on selection.
            // That is why the selection handler clears UnsavedChanges afterwards.
            set
            {
                _FilialeIstAktiv = value;
                UnsavedChanges = true;
                RaisePropertyChanged("FilialeIstAktiv");
            }
        }
        public string FilialSuche
        {
            get
            {
                return _FilialSuche;
            }

            // Setting Items to null discards the list that was filtered with the old text.
            // LoadItems applies the new text when the items are loaded again.
            set
            {
                _FilialSuche = value;
                Items = null;
                RaisePropertyChanged("FilialSuche");
            }
        }
        public bool FlyoutIsOpen
        {
            get
            {
                return _FlyoutIsOpen;
            }
            set
            {
                _FlyoutIsOpen = value;
                RaisePropertyChanged("FlyoutIsOpen");
            }
        }
        public double MapZoomLevel
        {
            get
            {
                return _MapZoomLevel;
            }
            set
            {
                _MapZoomLevel = value;
                RaisePropertyChanged("MapZoomLevel");
            }
        }
        public ICommand OpenSelectFilialenCommand
        {
            get
            {
                if (_OpenSelectFilialenCommand == null)
                    _OpenSelectFilialenCommand = new RelayICommand(p => { FlyoutIsOpen = true; });
                return _OpenSelectFilialenCommand;
            }
        }
        /// <summary>
        /// Gives the base class the loaded branch as the item to clear. It is null when no branch
        /// is selected.
        /// </summary>
        protected override IInfomanStructWrapper GetItemToClear()
        {
            return Filiale;
        }
        /// <summary>
        /// The callback's return value tells MitAllen whether to go on. It stops after number 100
        /// or once cancellation is requested. An entry is kept when the search is empty, or when
        /// its short or long text contains the search text, ignoring case. For example, "nord"
        /// matches "NORDSTADT".
        /// </summary>
        protected override ObservableCollection<Merkmal> LoadItems(CancellationToken cancelationToken)
        {
            ObservableCollection<Merkmal> ret = new ObservableCollection<Merkmal>();
            DBManagerBase.Current.MmlibFiliale.MitAllen((i, m) =>
            {
                if (i > 100)
                    return false;
                if (string.IsNullOrWhiteSpace(FilialSuche) || m.md_m.mmkurz.IndexOf(FilialSuche, 0, StringComparison.OrdinalIgnoreCase) >= 0 || m.md_m.mmtext.IndexOf(FilialSuche, 0, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    ret.Add(new Merkmal(m.md_m, i));
                }
                return !cancelationToken.IsCancellationRequested;
            });
            return ret;
        }
        /// <summary>
        /// Writes three stores in turn: the list record under itemToSave.Nummer, the full branch
        /// record under Filiale.Nummer, and the active flag under SelectedNummer. The list record
        /// is read first, so its other fields are kept and only md_m is replaced.
        /// </summary>
        protected override void Save(Merkmal itemToSave)
        {
            using (var memBaseHandle = DBManagerBase.Current.MmlibFiliale.Open())
            {
                var rec = memBaseHandle.ReadRecord(itemToSave.Nummer);
                rec.md_m = itemToSave.GetGenericBaseObject();
                memBaseHandle.WriteRecord(itemToSave.Nummer, rec);
            }

            FilialDBA.SchreibeRecord(Filiale.Nummer, Filiale.GetGenericBaseObject());

            var aktiveFilialen = new StringBuilder(App.StartParameter.IniFile.ReadValue("BEWEGUNG", "aktivefilialen"));
            // A flag string shorter than the branch number is padded with '0'. For "11" and
            // SelectedNummer 5, this gives "11000", and then position 4 is set, giving "11001"
            // when the branch is active.
            if (aktiveFilialen.Length < SelectedNummer)
                aktiveFilialen.Append('0', SelectedNummer - aktiveFilialen.Length);
            aktiveFilialen[SelectedNummer - 1] = FilialeIstAktiv == true ? '1' : '0';
            App.StartParameter.IniFile.WriteValue("BEWEGUNG", "aktivefilialen", aktiveFilialen.ToString());
        }
        /// <summary>
        /// Saving needs a loaded branch and a pending change.
        /// </summary>
        protected override bool SaveCanExecute()
        {
            return Filiale != null && UnsavedChanges;
        }
        private void FilialadressEditorViewModel_SelectedItemChanged(object sender, SelectionChangedEventArgs<Merkmal> e)
        {
            try
            {
                // A number of 0 or less means no selection, so the detail record is dropped.
                if (e.Number > 0)
                {
                    var rec = FilialDBA.LeseRecord(e.Number);
                    Filiale = new Filiale(rec, e.Number);
                    // Any later edit to the loaded branch marks the editor as changed.
                    Filiale.PropertyChanged += Filiale_PropertyChanged;
                    // The order matters here: the reset to null sets UnsavedChanges, so the flag
                    // is cleared only after it. The next read of FilialeIstAktiv then fetches the
                    // flag for the new branch.
                    FilialeIstAktiv = null;
                    UnsavedChanges = false;
                }
                else
                {
                    Filiale = null;
                }
            }
            catch (Exception ex)
            {
                // A failed load is reported in a message box. The previous Filiale stays in place
                // when the failure happens before the new one is assigned.
                MessageBox.Show(ex.ToDetailedString());
            }
        }
        private void Filiale_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UnsavedChanges = true;
        }
    }
}
