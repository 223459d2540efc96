/*
 * Edits the entries of one feature list at a time, such as main groups, product groups, colours,
 * sizes, suppliers, branches, sellers or seasons. Picking a DataBaseSettings entry switches
 * MerkmalType and resets Items. The Neu and Kopieren commands add an unsaved entry marked with
 * number -1, and at most one such entry exists at a time. Save creates -1 entries through Mmlib
 * and updates existing ones through Datenbank records. Product groups and sellers get an extra
 * markup-percent field backed by a KALKULATION table that is read lazily and written to file on
 * every edit.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.MerkmaleBearbeiten
{
    public class MerkmalEditorViewModel : MerkmalAuswahlViewModelBase
    {
        #region Events

        public event EventHandler<Merkmal> ScrollIntoViewRequest;

        #endregion

        #region Fields

        private bool _AllowDBChange;
        private MerkmalDataBaseSettings _DataBaseSettings;
        private ObservableCollection<MerkmalDataBaseSettings> _DataBaseSettingsList;
        private bool _DBSettingsOpen = false;
        private RelayICommand _Kopieren;
        private RelayICommand _Neu;
        private RelayICommand _ToogleDBSettingsOpen;
        /// <summary>
        /// Null means the table has not been read yet; the same holds for the product-group table
        /// below.
        /// </summary>
        private KALKULATION? _VerkauferKalkulationen;
        private KALKULATION? _WarenGruppenKalkulationen;
        #endregion Fields

        #region Constructors

        public MerkmalEditorViewModel()
          : base(MERKMALTYPE.HAUPTGRUPPE)
        {
            NotifyOnUnsavedChanges = true;
            SelectFirstOrNoneOnLoad = true;
            EnableEditCopy = true;
            // When the selection changes, the extra tabs of the current list are told to refresh.
            SelectedItemChanged += MerkmalEditorViewModel_SelectedItemChanged;
        }

        #endregion Constructors

        #region Properties

        public bool AllowDBChange
        {
            get { return _AllowDBChange; }
            set { _AllowDBChange = value; RaisePropertyChanged(nameof(AllowDBChange)); }
        }

        public MerkmalDataBaseSettings DataBaseSettings
        {
            get { return _DataBaseSettings; }
            set
            {
                _DataBaseSettings = value;
                // A null setting keeps the previous MerkmalType, but Items is still reset.
                if (value != null)
                    MerkmalType = value.MerkmalListe;
                Items = null;
                RaisePropertyChanged(nameof(DataBaseSettings));
            }
        }

        public ObservableCollection<MerkmalDataBaseSettings> DataBaseSettingsList
        {
            get
            {
                // The list is built on first access. If building throws, the exception is
                // swallowed and the field stays null, so the getter returns null and tries again
                // next time.
                if (_DataBaseSettingsList == null)
                {
                    try
                    {
                        _DataBaseSettingsList = new ObservableCollection<MerkmalDataBaseSettings>()
                        {
                            new MerkmalDataBaseSettings(App.FindString("hauptgruppe"),App.FindString("hauptgruppen"),MERKMALTYPE.HAUPTGRUPPE,true,true,false, null),
                            new MerkmalDataBaseSettings(App.FindString("warengruppe"),App.FindString("warengruppen"),MERKMALTYPE.WARENGRUPPE,true,true,false, GetWarenGruppenFields()),
                            new MerkmalDataBaseSettings(App.FindString("merkmal3"),App.FindString("merkmale"),MERKMALTYPE.MERKMAL3,true,true,false, null),
                            new MerkmalDataBaseSettings(App.FindString("merkmal4"),App.FindString("merkmale"),MERKMALTYPE.MERKMAL4,true,true,false, null),
                            new MerkmalDataBaseSettings(App.FindString("merkmal5"),App.FindString("merkmale"),MERKMALTYPE.MERKMAL5,true,true,false, null),
                            new MerkmalDataBaseSettings(App.FindString("farbe"),App.FindString("farben"),MERKMALTYPE.FARBE,true,true,false, null),
                            new MerkmalDataBaseSettings(App.FindString("groesse"),App.FindString("groessen"),MERKMALTYPE.GROESSE,true,true,false, null),
                            new MerkmalDataBaseSettings(App.FindString("lieferant"),App.FindString("lieferanten"),MERKMALTYPE.LIEFERANT,true,true,false, null),
                            new MerkmalDataBaseSettings(App.FindString("filiale"),App.FindString("filialen"),MERKMALTYPE.FILIALE,false,false,true, null),
                            new MerkmalDataBaseSettings(App.FindString("verkaufer"),App.FindString("verkaufer"), MERKMALTYPE.VERKAEUFER,false,false,true, GetVerkauferFields()),
                            new MerkmalDataBaseSettings(App.FindString("saison"),App.FindString("saisons"), MERKMALTYPE.SAISON,true,true,false, null)
                        };
                    }
                    catch (Exception)
                    {
                    }
                }
                return _DataBaseSettingsList;
            }
        }

        public bool DBSettingsOpen
        {
            get { return _DBSettingsOpen; }
            set { _DBSettingsOpen = value; RaisePropertyChanged(nameof(DBSettingsOpen)); }
        }

        public ICommand Kopieren
        {
            get
            {
                if (_Kopieren == null)
                    _Kopieren = new RelayICommand((p) => DataBaseSettings != null && DataBaseSettings.NeuLoeschenEerlaubt && SelectedItem != null, (p) =>
                    {
                        // Any pending unsaved entry is removed first, so a copy replaces it rather
                        // than adding a second -1 entry.
                        RemoveEmptyItem();
                        var newItem = SelectedItem.DeepClone();
                        // The -1 number marks the copy as new, so Save creates a record instead of
                        // overwriting the source entry.
                        newItem.Nummer = -1;
                        Items.Add(newItem);
                        SelectedNummer = newItem.Nummer;
                        UnsavedChanges = true;
                    });
                return _Kopieren;
            }
        }

        public ICommand Neu
        {
            get
            {
                if (_Neu == null)
                    _Neu = new RelayICommand((p) => DataBaseSettings != null  &&DataBaseSettings.NeuLoeschenEerlaubt && Items.Count + 1 < DataBaseSettings.Anzahl, (p) =>
                    {
                        RemoveEmptyItem();

                        // A new entry starts with the upper-cased "neu" text and used set to 1.
                        Merkmal newItem = new Merkmal(new MERKMAL() { mmtext = App.FindString("neu").ToUpper(), used = 1 }, -1);
                        Items.Add(newItem);
                        // Selecting number -1 selects the entry just added, since RemoveEmptyItem
                        // left it as the only -1 entry.
                        SelectedNummer = -1;
                        UnsavedChanges = true;
                        // Lets the view scroll the new row into sight.
                        ScrollIntoViewRequest?.Invoke(this, newItem);
                    });
                return _Neu;
            }
        }

        public ICommand ToogleDBSettingsOpen
        {
            get
            {
                if (_ToogleDBSettingsOpen == null)
                    _ToogleDBSettingsOpen = new RelayICommand((p) =>
                  {
                      DBSettingsOpen = !DBSettingsOpen;
                  });
                return _ToogleDBSettingsOpen;
            }
        }

        /// <summary>
        /// Markup table of the sellers, read like <see cref="WarenGruppenKalkulationen"/>.
        /// </summary>
        private KALKULATION VerkauferKalkulationen
        {
            get
            {
                // The table is read on first use. If reading fails, the error is shown and the
                // field stays empty, so the next access reads the file again.
                if (!_VerkauferKalkulationen.HasValue)
                {
                    try
                    {
                        _VerkauferKalkulationen = KalkDBA.ReadFile(MERKMALTYPE.VERKAEUFER);
                    }
                    catch (Exception ex)
                    {
                        MetroMessageBox.Show(App.FindString("kalkulationNichtGeladen", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK, null, WindowStartupLocation.CenterOwner, true, false);
                    }
                }
                return _VerkauferKalkulationen.Value;
            }
        }

        private KALKULATION WarenGruppenKalkulationen
        {
            get
            {
                // Read lazily in the same way as the sellers' table; the setter also raises a
                // change notification.
                if (!_WarenGruppenKalkulationen.HasValue)
                {
                    try
                    {
                        _WarenGruppenKalkulationen = KalkDBA.ReadFile(MERKMALTYPE.WARENGRUPPE);
                    }
                    catch (Exception ex)
                    {
                        MetroMessageBox.Show(App.FindString("kalkulationNichtGeladen", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK, null, WindowStartupLocation.CenterOwner, true, false);
                    }
                }
                return _WarenGruppenKalkulationen.Value;
            }
            set
            {
                _WarenGruppenKalkulationen = value;
                RaisePropertyChanged(nameof(WarenGruppenKalkulationen));
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Sellers get the same markup field as product groups, read from and written to the
        /// sellers' own table, indexed by the selected entry's number.
        /// </summary>
        public IEnumerable<AdditionalInputField> GetVerkauferFields()
        {
            // The table stores whole hundredths of a percent, indexed by the selected entry's
            // number. A stored 2550 is shown as 25.5, and entering 25.5 stores Math.Round(2550.0)
            // = 2550. The whole table is written back after each accepted edit.
            return
                new[] {
                    new AdditionalInputField(App.FindString("kalkulationProzentDoppelpunkt"),
                    () => SelectedItem == null ? null as object :  VerkauferKalkulationen.werte[SelectedItem.Nummer] /100.0,
                    (value)=> {if(SelectedItem == null) return;
                        // Input that does not parse as a double is ignored, and nothing is stored
                        // or written.
                        if(double.TryParse(value?.ToString(), out var prozent))
                        {
                            VerkauferKalkulationen.werte[SelectedItem.Nummer] = (int)Math.Round(prozent * 100.0);
                            KalkDBA.WriteFile(MERKMALTYPE.VERKAEUFER, VerkauferKalkulationen);

                        }
                    })};
        }

        /// <summary>
        /// Same percent field as the seller version, backed by the product-group table and its
        /// file.
        /// </summary>
        public IEnumerable<AdditionalInputField> GetWarenGruppenFields()
        {
            return
                new[] {
                    new AdditionalInputField(App.FindString("kalkulationProzentDoppelpunkt"),
                    () => SelectedItem == null ? null as object :  WarenGruppenKalkulationen.werte[SelectedItem.Nummer] /100.0,
                    (value)=> {if(SelectedItem == null) return;
                        if(double.TryParse(value?.ToString(), out var prozent))
                        {
                            WarenGruppenKalkulationen.werte[SelectedItem.Nummer] = (int)Math.Round(prozent * 100.0);
                            KalkDBA.WriteFile(MERKMALTYPE.WARENGRUPPE, WarenGruppenKalkulationen);

                        }
                    })};
        }
        protected override void Save(Merkmal itemToSave)
        {
            // A new entry is rejected when any item in Items has the same short text, compared
            // after upper-casing.
            if (itemToSave.Nummer == -1 && Contains(itemToSave))
                throw new InvalidOperationException(App.FindString("kurztextVorhanden"));


            bool success = false;
            if (itemToSave.Nummer == -1)
            {
                // The list's database must be opened first; a zero handle means it could not be
                // opened, and nothing is created.
                if (Mmlib.OeffneDatenbank(DataBaseSettings.MerkmalListe) == IntPtr.Zero)
                    throw new InvalidOperationException(App.FindString("dbOeffnenNichtMoeglich"));
                try
                {
                    // A positive return is the number assigned to the new entry; any other value
                    // counts as failure.
                    int nr = Mmlib.MerkmalAnlegen(DataBaseSettings.MerkmalListe, itemToSave.GetGenericBaseObject());
                    if (nr > 0)
                    {
                        success = true;
                        // The returned number is assigned only on success, so a failed create keeps
                        // the -1 marker.
                        itemToSave.Nummer = nr;
                    }
                }
                finally
                {
                    // The database is closed even when creation throws.
                    Mmlib.SchliesseDatenbank(DataBaseSettings.MerkmalListe);
                }
            }
            else
            {
                // Existing entries are updated by reading the whole record, replacing only md_m,
                // and writing it back, so the record's other fields are kept.
                using (var db = Datenbank.Open())
                {
                    var record = db.ReadRecord(itemToSave.Nummer);
                    record.md_m = itemToSave.GetGenericBaseObject();
                    db.WriteRecord(itemToSave.Nummer, record);
                    success = true;
                }
            }

            // Only the create path can reach here without success, namely when MerkmalAnlegen
            // returned 0 or less.
            if (!success)
                throw new InfomanException(App.FindString("merkmalKonnteNichtGeschriebenWerden"));
        }

        private bool Contains(Merkmal m)
        {
            foreach (var t in Items)
            {
                // Short texts that are both null count as equal.
                if (t.Kurztext?.ToUpper() == m.Kurztext?.ToUpper())
                    return true;
            }
            return false;
        }

        private void MerkmalEditorViewModel_SelectedItemChanged(object sender, SelectionChangedEventArgs<Merkmal> e)
        {
            // Lists without extra tabs, or with no settings chosen, need no refresh.
            if (DataBaseSettings != null && DataBaseSettings.AdditialTabs != null)
                foreach (var tab in DataBaseSettings.AdditialTabs)
                {
                    tab.NotifyUpdate();
                }
        }

        private void RemoveEmptyItem()
        {
            // Only the first -1 entry is removed. The break is required because changing the
            // collection and then continuing the foreach would throw.
            foreach (var item in Items)
            {
                if (item.Nummer == -1)
                {
                    Items.Remove(item);
                    break;
                }
            }
        }

        #endregion Methods
    }
}
