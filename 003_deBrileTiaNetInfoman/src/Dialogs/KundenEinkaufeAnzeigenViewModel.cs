/*
 * Loads, on a background task, the chain of items one customer has bought and exposes them with
 * the summed target and actual purchase values. Setting Kundennummer clears Einzelteile, so the
 * binding reads the getter again. The getter puts an empty collection in place and starts
 * EinzelteileLaden, which later replaces that collection and sets both totals.
 */
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace de.BrileTia.NetInfoman.Dialogs
{
    public class KundenEinkaufeAnzeigenViewModel : NotifyBase
    {
        /// <summary>
        /// Null means not yet loaded; the empty collection set by the getter keeps the load from
        /// starting twice.
        /// </summary>
        private ObservableCollection<Einzelteil> _Einzelteile;

        private double _IstEinkaufswert;

        private int _Kundennummer;

        private Einzelteil _SelectedItem;

        private double _SollEinkaufswert;

        /// <summary>
        /// Boni-Einkaufswert in Euro
        /// </summary>
        public double BonusEinkaufswert
        {
            get
            {
                // Derived value, so both total setters raise it too. For example, Soll 150.00 and
                // Ist 120.00 give a bonus of 30.00; the bonus goes negative when Ist exceeds Soll.
                return SollEinkaufswert - IstEinkaufswert;
            }
        }

        public ObservableCollection<Einzelteil> Einzelteile
        {
            get
            {
                // Nothing loads while the number is 0, which is its value until the dialog sets
                // it.
                if (_Einzelteile == null && Kundennummer != 0)
                {
                    _Einzelteile = new ObservableCollection<Einzelteil>();
                    new Task(EinzelteileLaden).Start();
                }
                return _Einzelteile;
            }
            set
            {
                _Einzelteile = value;
                RaisePropertyChanged("Einzelteile");
            }
        }

        /// <summary>
        /// Ist-Gesamteinkaufswert in Euro
        /// </summary>
        public double IstEinkaufswert
        {
            get { return _IstEinkaufswert; }
            set
            {
                _IstEinkaufswert = value;
                RaisePropertyChanged("IstEinkaufswert");
                RaisePropertyChanged("BonusEinkaufswert");
            }
        }

        public int Kundennummer
        {
            get { return _Kundennummer; }
            set
            {
                _Kundennummer = value;
                // Clearing the collection and notifying makes the bound DataGrid read the getter
                // again, which starts a fresh load for the new number.
                Einzelteile = null;
                RaisePropertyChanged("Kundennummer");
            }
        }

        /// <summary>
        /// Enables OK only while an item is selected; the SelectedItem setter refreshes it.
        /// </summary>
        public bool OkEnabled
        {
            get { return SelectedItem != null; }
        }

        public Einzelteil SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                _SelectedItem = value;
                RaisePropertyChanged("SelectedItem");
                RaisePropertyChanged("OkEnabled");
            }
        }

        /// <summary>
        /// Soll-Gesamteinkaufswert in Euro
        /// </summary>
        public double SollEinkaufswert
        {
            get { return _SollEinkaufswert; }
            set
            {
                _SollEinkaufswert = value;
                RaisePropertyChanged("SollEinkaufswert");
                RaisePropertyChanged("BonusEinkaufswert");
            }
        }

        /// <summary>
        /// Walks the customer's item chain. It starts at kettenanfang and follows each item's
        /// knachfolger until it reaches position 0, summing svk and ivk as long values and wrapping
        /// each record in an Einzelteil. The item database is opened once and always closed in
        /// finally, even when a read fails. Totals are stored in hundredths, so svk 15000 and ivk
        /// 12000 become Soll 150.00 and Ist 120.00. Any failure shows a message box and leaves the
        /// empty collection from the getter in place, so no new load starts until Kundennummer is
        /// set again.
        /// </summary>
        private void EinzelteileLaden()
        {
            try
            {
                KUNDE kunde = Kunddba.LeseKunde(Kundennummer);
                List<Einzelteil> einzelteile = new List<Einzelteil>();
                long ivk = 0;
                long svk = 0;
                IntPtr dbHandle = EinzelteileDBA.OeffneDatenbank();
                try
                {
                    int pos = kunde.kettenanfang;
                    while (pos != 0)
                    {
                        EINZELTEIL t = EinzelteileDBA.LeseEinzelteil(pos);
                        ivk += t.ivk;
                        svk += t.svk;
                        Einzelteil et = new Einzelteil(t, pos);
                        et.ArtikelNameFormat = "28";
                        et.ArtikelNameFormatLangtexte = true;
                        // Calls LoadDate for the item, with caching enabled, before the item is
                        // added to the list.
                        EinzelteilNestedDataLoader.UseFromCurrentDBManager(l => l.LoadDate(et), new CacheOptions() { IsEnabled = true }, true);
                        einzelteile.Add(et);
                        pos = t.knachfolger;
                    }
                }
                finally
                {
                    EinzelteileDBA.SchliesseDatenbank();
                }

                // The whole list is published at once and replaces the empty collection, so the
                // grid never shows a partly read chain.
                Einzelteile = new ObservableCollection<Einzelteil>(einzelteile);
                SollEinkaufswert = svk / 100.0;
                IstEinkaufswert = ivk / 100.0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(App.FindString("dieEinzelteileKoennenNichtGeladenWerden", ex.Message) , App.FindString("fehler"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
