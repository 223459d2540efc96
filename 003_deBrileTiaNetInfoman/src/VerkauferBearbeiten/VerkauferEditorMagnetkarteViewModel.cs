/*
 * Derives magnetic-card track data for a salesperson. The constructor subscribes to the editor
 * view model's selection event. That handler only copies the selected number. Track data is built
 * only when SelectedItem is assigned: the setter calls GenerateVerkauferSpurdaten, which loads the
 * salesperson's extra record and publishes a new Magnetspurdaten, or null when nothing is
 * selected.
 */
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.LSTaz;

namespace de.BrileTia.NetInfoman.VerkauferBearbeiten
{
    public class VerkauferEditorMagnetkarteViewModel : NotifyBase
    {
        private Verkaufer _SelectedItem;
        private int _SelectedNummer;
        private Magnetspurdaten _SpurdatenSelectedVerkaufer;
        private VerkauferEditorViewModel verkauferEditorViewModel;
        public VerkauferEditorMagnetkarteViewModel(VerkauferEditorViewModel verkauferEditorViewModel)
        {
            this.verkauferEditorViewModel = verkauferEditorViewModel;
            this.verkauferEditorViewModel.SelectedItemChanged += VerkauferEditorViewModel_SelectedItemChanged;
        }

        public Verkaufer SelectedItem
        {
            get
            {
                return _SelectedItem;
            }

            // Assigning the item, even the same one, rebuilds the track data from the stored extra
            // record.
            set
            {
                _SelectedItem = value;
                RaisePropertyChanged("SelectedItem");
                GenerateVerkauferSpurdaten(value);
            }
        }

        public int SelectedNummer
        {
            get
            {
                return _SelectedNummer;
            }
            set
            {
                _SelectedNummer = value;
                RaisePropertyChanged("SelectedNummer");
            }
        }
        public Magnetspurdaten SpurdatenSelectedVerkaufer
        {
            get
            {
                return _SpurdatenSelectedVerkaufer;
            }
            set
            {
                _SpurdatenSelectedVerkaufer = value;
                RaisePropertyChanged("SpurdatenSelectedVerkaufer");
            }
        }

        /// <summary>
        /// Each call creates a new Magnetspurdaten object. Null input yields a null result.
        /// </summary>
        private void GenerateVerkauferSpurdaten(Verkaufer vk)
        {
            Magnetspurdaten spurdaten = null;
            if (vk != null)
            {
                spurdaten = new Magnetspurdaten();
                VERKAEUFERZUSATZ vkzusatz = new VERKAEUFERZUSATZ();
                VerkauferDBA.LoadVerkauferZusatz(vk.Nummer, ref vkzusatz);
                // For name1 "X", name2 "Y", strasse "Str 1" and plzort "1 Ort", track 1 is "X
                // Y-STR 1-1 ORT".
                spurdaten.Spur1 = $"{vkzusatz.name1} {vkzusatz.name2}-{vkzusatz.strasse}-{vkzusatz.plzort}".ToUpper();
                // For number 2, track 2 is 1000171 + 6942 = 1007113.
                spurdaten.Spur2 = (1000171 + 3471 * vk.Nummer).ToString();
                uint sollzeit = 0;
                // TAG takes the first entry of sollstunden. Any type not listed gives 0.
                switch (vkzusatz.iSollstundentyp)
                {
                    case SOLLSTUNDENTYP.TAG:
                        sollzeit = vkzusatz.sollstunden[0];
                        break;
                    case SOLLSTUNDENTYP.WOCHE:
                        sollzeit = vkzusatz.sollstunden_woche;
                        break;
                    case SOLLSTUNDENTYP.MONAT:
                        sollzeit = vkzusatz.sollstunden_monat;
                        break;
                    default:
                        sollzeit = 0;
                        break;
                }
                // Three fields, each padded with zeros to eight digits. For 40, 8 and 16, the
                // result is "000000400000000800000016". PadLeft only pads, so a value with more
                // digits keeps them all.
                spurdaten.Spur3 = sollzeit.ToString().PadLeft(8, '0') + vkzusatz.krankstunden.ToString().PadLeft(8, '0') + vkzusatz.urlaubstunden.ToString().PadLeft(8, '0');
                
            }
            SpurdatenSelectedVerkaufer = spurdaten;
        }

        /// <summary>
        /// Only the number is copied here. SelectedItem and the track data stay unchanged until
        /// SelectedItem is set.
        /// </summary>
        private void VerkauferEditorViewModel_SelectedItemChanged(object sender, SelectionChangedEventArgs<Verkaufer> e)
        {
            SelectedNummer = e.Number;
        }
    }
}
