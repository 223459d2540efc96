using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;

using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;

namespace de.BrileTia.NetInfoman.VerkauferBearbeiten
{
    /// <summary>
    /// Verwaltung der Daten im <see cref="VerkauferEditor"/>.
    /// </summary>
    public class VerkauferEditorViewModel : AuswahlViewModelBase<Verkaufer>
    {
        /// <summary>
        /// Cached string with one character per salesperson number, position i-1 holding '1' when
        /// number i is active. Stays null until first read, then follows every assignment.
        /// </summary>
        private string _AktiveVerkaufer;
        private VerkauferEditorMagnetkarteViewModel _Magnetkarten;

        #region Konstruktor
        /// <summary>
        /// Initialisiert einen neuen <see cref="VerkauferEditorViewModel"/>.
        /// </summary>
        public VerkauferEditorViewModel()
        {
            _Magnetkarten = new VerkauferEditorMagnetkarteViewModel(this);
            EnableEditCopy = true;
            NotifyOnUnsavedChanges = true;
            SelectFirstOrNoneOnLoad = true;
        }
        #endregion

        #region Eigenschaften
        /// <summary>
        /// Verwaltet die Inforamtion über die aktiven Verkäufer in MAND.
        /// </summary>
        public string AktiveVerkaufer
        {
            get
            {
                if (_AktiveVerkaufer == null)
                {
                    // Read lazily once. The loader indexes into the result without a null check,
                    // so this value must never be null: a missing key reads as no active salesperson.
                    _AktiveVerkaufer = App.StartParameter.IniFile.ReadValue("BEWEGUNG", "aktiveverkaufer") ?? string.Empty;
                }
                return _AktiveVerkaufer;
            }
            set
            {
                // On a till the flags only change in memory and are not written to the settings
                // file.
                if (!App.StartParameter.IstKasse)
                    App.StartParameter.IniFile.WriteValue("BEWEGUNG", "aktiveverkaufer", value);
                _AktiveVerkaufer = value;
            }
        }

        public VerkauferEditorMagnetkarteViewModel Magnetkarten
        {
            get { return _Magnetkarten; }
        }
        #endregion

        #region Implementation AuswahlViewModelBase<Verkaufer>
        /// <summary>
        /// Lädt alle Verkäufer aus MAND.
        /// </summary>
        /// <returns></returns>
        protected override ObservableCollection<Verkaufer> LoadItems(CancellationToken cancelationToken)
        {
            var ret = new ObservableCollection<Verkaufer>();
            DBManagerBase.Current.MmlibVerkaufer.ReadComplete((i, m) =>
            {
                // Only numbers 1 to 250 are loaded. Numbers above are skipped but reading
                // continues.
                if (i <= 250)
                {
                    //es wurde möglich mehr als 250 Verkäufer anzulegen, der Bereich wurde aber ursprünglich für 99 Verkäufer konzipiert
                    ret.Add(new Verkaufer(m.md_m, i)
                    {
                        IstAktiv = AktiveVerkaufer.Length >= i && AktiveVerkaufer[i - 1] == '1'
                    });
                }
                // Returning false stops ReadComplete, so a cancelled load returns the salespersons
                // read so far.
                return !cancelationToken.IsCancellationRequested;
            });
            return ret;
        }
        /// <summary>
        /// Speichert den Verkäufersatz in MAND.
        /// </summary>
        /// <param name="itemToSave"></param>
        protected override void Save(Verkaufer itemToSave)
        {
            // The record is written before the flag string, so a failed write throws and leaves
            // the active flags untouched.
            var writeOk = Mmlib.SchreibeMerkmal(MERKMALTYPE.VERKAEUFER, itemToSave.Nummer, itemToSave.GetGenericBaseObject());
            if (!writeOk)
            {
                throw new InfomanException(App.FindString("eintragNichtGeschrieben"));
            }
            StringBuilder sbAktiveVerkaufer = new StringBuilder(AktiveVerkaufer);
            // Pad with '0' so position Nummer-1 exists. For example, a length of 3 and Nummer 7
            // appends four zeros, giving length 7.
            if(sbAktiveVerkaufer.Length < itemToSave.Nummer)
                sbAktiveVerkaufer.Append('0', itemToSave.Nummer - sbAktiveVerkaufer.Length);
            sbAktiveVerkaufer[itemToSave.Nummer - 1] = itemToSave.IstAktiv ? '1' : '0';
            // Assigning through the property both updates the cache and persists the flags.
            AktiveVerkaufer = sbAktiveVerkaufer.ToString();
        }
        #endregion
    }
}
