/*
 * Holds the values shown for one Einzelteil: the part itself, its EAN coding, Schluessel,
 * Mengenware, shop flag and currency, all fixed at construction and exposed read-only. Branch
 * prices are worked out on every read from the part and the currency factor in App.StartParameter.
 * Two settings flags are read from the INI file on first access and then cached. Only the EK and
 * SVK visibility switches can change later, and they raise PropertyChanged.
 */
using System.ComponentModel;

using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using System.Windows;

namespace de.BrileTia.NetInfoman.EinzelteilAnzeigen
{
    /// <summary>
    /// Features Anzeigen von verschiedenen Werten eines Einzelteils.
    /// </summary>
    public class PrintEinzelteilInfo : NotifyBase
    {
        private Einzelteil _Einzeilteil;
        private string _EANCodierung;
        private bool _IstMengenWareUndEanCode;
        private Schluessel _Schluessel;
        private bool _IstMengenWareUndKeinEanCode;
        private Mengenware _Mengenware;
        private bool _ShopInfo;
        private string _Waehrung;
        /// <summary>
        /// Both nullable flags stay null until their property is first read, which then stores the
        /// result, so the INI file is read at most once per instance.
        /// </summary>
        private bool? _UseKundennummern;
        private bool? _UseVerleihsystem;
        /// <summary>
        /// Both visibility switches start as true, so an instance built without arguments shows EK
        /// and SVK values.
        /// </summary>
        private bool _ShowEKValues = true;
        private bool _ShowSVKValues = true;

        public PrintEinzelteilInfo()
        {
            // Builds a part with Nummer 40469 and every flag bit set, since ushort.MaxValue is
            // cast to the flag enum. All other fields keep their defaults, so Waehrung, Schluessel
            // and Mengenware are null and the bool flags are false.
            this._Einzeilteil = new Einzelteil()
            {
                Nummer = 40469,
                Flags = (EINZELTEIL_FLAGS_Short)ushort.MaxValue
            };
        }

        /// <summary>
        /// Takes all display values at once and checks none of them for null; a null einzelteil
        /// makes the three Filialpreis properties return null.
        /// </summary>
        public PrintEinzelteilInfo(bool showEKValues, bool showSVKValues, Einzelteil einzelteil, string eanCodierung, bool istMengenWareUndEanCode, bool istMengenWareUndKeinEanCode, Schluessel schluessel, Mengenware mengenware, bool shopInfo, string waehrung)
        {
            this._ShowEKValues = showEKValues;
            this._ShowSVKValues = showSVKValues;
            this._Einzeilteil = einzelteil;
            this._EANCodierung = eanCodierung;
            this._IstMengenWareUndEanCode = istMengenWareUndEanCode;
            this._IstMengenWareUndKeinEanCode = istMengenWareUndKeinEanCode;
            this._Schluessel = schluessel;
            this._Mengenware = mengenware;
            this._ShopInfo = shopInfo;
            this._Waehrung = waehrung;
        }

        public bool UseVerleihsystem
        {
            get
            {
                if (!this._UseVerleihsystem.HasValue)
                {
                    // In the designer the INI file is not read and the flag is true. Otherwise
                    // only the exact text "1" enables it, so a missing key or any other value
                    // gives false.
                    if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                        this._UseVerleihsystem = new bool?(true);
                    else
                        this._UseVerleihsystem = new bool?(App.StartParameter.IniFile.ReadValue("BERECHNUNGEN", "verleihsystem") == "1");
                }
                return this._UseVerleihsystem.Value;
            }
        }

        public double? FilialpreisIVK
        {
            get
            {
                // The factor is read as a percentage and the price covers the whole quantity:
                // IstVK 10, factor 150 and Menge 2 give 10 × 1.5 × 2 = 30. A factor of 0 means no
                // conversion, which gives 10 × 2 = 20.
                if (this.Einzelteil != null)
                    return App.StartParameter.Filialwerte.Waehrungsfaktor != 0 ? new double?(this.Einzelteil.IstVK * ((double) App.StartParameter.Filialwerte.Waehrungsfaktor / 100.0) * (double) this.Einzelteil.Menge) : new double?(this.Einzelteil.IstVK * (double) this.Einzelteil.Menge);
                return new double?();
            }
        }

        public bool UseKundennummern
        {
            get
            {
                if (!this._UseKundennummern.HasValue)
                {
                    if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                        this._UseKundennummern = new bool?(true);
                    else if (App.StartParameter.IstKasse)
                        this._UseKundennummern = new bool?(App.StartParameter.IniFile.ReadValue("Workparms", "MitKunden") == "1");
                    else
                        this._UseKundennummern = new bool?(App.StartParameter.IniFile.ReadValue("BERECHNUNGEN", "kundennummern") == "1");
                }
                return this._UseKundennummern.Value;
            }
        }

        public double? FilialpreisSVK
        {
            get
            {
                // Uses the same percentage conversion as FilialpreisIVK, but per unit and without
                // Menge, so SollVK 10 at factor 150 gives 15.
                if (this.Einzelteil != null)
                    return App.StartParameter.Filialwerte.Waehrungsfaktor != 0 ? new double?(this.Einzelteil.SollVK * ((double) App.StartParameter.Filialwerte.Waehrungsfaktor / 100.0)) : new double?(this.Einzelteil.SollVK);
                return new double?();
            }
        }

        public double? FilialpreisEK
        {
            get
            {
                // Converts EK the same way as SollVK and is null only when no part is held.
                if (this.Einzelteil != null)
                    return App.StartParameter.Filialwerte.Waehrungsfaktor != 0 ? new double?(this.Einzelteil.EK * ((double) App.StartParameter.Filialwerte.Waehrungsfaktor / 100.0)) : new double?(this.Einzelteil.EK);
                return new double?();
            }
        }

        public string Waehrung
        {
            get
            {
                return this._Waehrung;
            }
        }

        public Mengenware Mengenware
        {
            get
            {
                return this._Mengenware;
            }
        }

        public Einzelteil Einzelteil
        {
            get
            {
                return this._Einzeilteil;
            }
        }

        public Schluessel Schluessel
        {
            get
            {
                return this._Schluessel;
            }
        }

        public string EANCodierung
        {
            get
            {
                return this._EANCodierung;
            }
        }

        public bool IstMengenWareUndEanCode
        {
            get
            {
                return this._IstMengenWareUndEanCode;
            }
        }

        public bool ShopInfo
        {
            get
            {
                return this._ShopInfo;
            }
        }

        public bool IstMengenWareUndKeinEanCode
        {
            get
            {
                return this._IstMengenWareUndKeinEanCode;
            }
        }

        public bool ShowEKValues
        {
            get
            {
                return this._ShowEKValues;
            }
            set
            {
                // Only the two Show switches notify; every other property is fixed after
                // construction and never raises PropertyChanged.
                this._ShowEKValues = value;
                this.RaisePropertyChanged("ShowEKValues");
            }
        }

        public bool ShowSVKValues
        {
            get
            {
                return this._ShowSVKValues;
            }
            set
            {
                this._ShowSVKValues = value;
                this.RaisePropertyChanged("ShowSVKValues");
            }
        }
    }
}
