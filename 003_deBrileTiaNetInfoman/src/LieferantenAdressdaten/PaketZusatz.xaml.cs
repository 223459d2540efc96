/*
 * Collects parcel details in a dialog: count, date, weight, carrier and customer number. The
 * window can set the customer number on its vModel and closes with true or false through the
 * buttons or keys. PaketZusatzViewModel holds the values with change notification and derives
 * OkEnabled from customer number, carrier and weight.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    /// <summary>
    /// Interaction logic for PaketZusatz.xaml
    /// </summary>
    public partial class PaketZusatz : Controls.NetInfomanWindow
    {
        public PaketZusatz(string kundennummer = null)
        {
            InitializeComponent();
            // A null argument keeps the view model's own customer number.
            if (kundennummer != null)
                vModel.Kundennummer = kundennummer;
        }
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void MetroWindow_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // F2 checks OkEnabled itself, so the key cannot confirm incomplete input.
                    if (vModel.OkEnabled) DialogResult = true;
                    break;
                case Key.Escape:
                    DialogResult = false;
                    break;
            }
        }

        private void ok_click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    public class PaketZusatzViewModel : Core.UI.NotifyBase
    {
        /// <summary>
        /// Defaults are one parcel and the time at which the view model was created.
        /// </summary>
        private int _Anzahl = 1;
        private System.Collections.Generic.List<Tuple<int, string>> _DienstleisterListe;
        private DateTime _Datum = DateTime.Now;
        private double _Gewicht;
        private string _Kundennummer;
        private Tuple<int, string> _SelectedDienstleister;

        public int Anzahl
        {
            get
            {
                return _Anzahl;
            }
            set
            {
                _Anzahl = value;
                RaisePropertyChanged("Anzahl");
            }
        }

        public DateTime Datum
        {
            get
            {
                return _Datum;
            }
            set
            {
                _Datum = value;
                RaisePropertyChanged("Datum");
            }
        }

        public System.Collections.Generic.List<Tuple<int, string>> DienstleisterListe
        {
            get
            {
                // Each carrier is a numeric code paired with a localized name. The list is built
                // once and keeps the order shown here, not the order of the codes.
                if (_DienstleisterListe == null)
                    _DienstleisterListe = new System.Collections.Generic.List<Tuple<int, string>>() {
                        new Tuple<int, string>(43, App.FindString("dhl")),
                        new Tuple<int, string>(45, App.FindString("ups")),
                        new Tuple<int, string>(46, App.FindString("germanParcel")),
                        new Tuple<int, string>(47, App.FindString("hermes")),
                        new Tuple<int, string>(44, App.FindString("dpd"))
                    };
                return _DienstleisterListe;
            }
        }

        public double Gewicht
        {
            get { return _Gewicht; }
            // Negative weights are clamped, so -2.5 becomes 0. This keeps the weight condition in
            // OkEnabled always true.
            set { _Gewicht = value; if (_Gewicht < 0D) _Gewicht = 0D; RaisePropertyChanged("Gewicht"); }
        }

        public string Kundennummer
        {
            get
            {
                return _Kundennummer;
            }
            set
            {
                _Kundennummer = value;
                RaisePropertyChanged("Kundennummer");
                // OkEnabled depends on this value, so bindings to it are told to refresh.
                RaisePropertyChanged("OkEnabled");
            }
        }

        public bool OkEnabled
        {
            get
            {
                // Computed on every read. A customer number of only spaces, or no chosen carrier,
                // keeps OK disabled.
                return !string.IsNullOrWhiteSpace(Kundennummer) && SelectedDienstleister != null && Gewicht >= 0D;
            }
        }

        public Tuple<int, string> SelectedDienstleister
        {
            get
            {
                return _SelectedDienstleister;
            }
            set
            {
                _SelectedDienstleister = value;
                RaisePropertyChanged("SelectedDienstleister");
                // Choosing or clearing a carrier changes OkEnabled, so it is raised as well.
                RaisePropertyChanged("OkEnabled");
            }
        }
    }
}
