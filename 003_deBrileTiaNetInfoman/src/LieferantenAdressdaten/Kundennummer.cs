/*
 * Shows one slot of the selected supplier's parallel customer-number arrays as a bindable row.
 * Nummer and Bezeichnung read and write element Index of the supplier's Kundennummern and
 * KundennummernBezeichnungen arrays, so the row keeps no copy of the values. It listens to the
 * view model's PropertyChanged and, when SelectedSupplier changes, tells bindings to re-read
 * everything.
 */
using de.BrileTia.Core.UI;
using System.ComponentModel;

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    public class Kundennummer : NotifyBase
    {
        #region Fields

        private string _Name;

        private LieferantenAdressEditorViewModel lavm;

        #endregion Fields

        #region Constructors

        public Kundennummer(int index, LieferantenAdressEditorViewModel lavm, string name = null)
        {
            this.lavm = lavm;
            Index = index;
            // Without an explicit resource key, the label is formatted from the one-based
            // position, so index 0 yields the "kundennummerX" text for 1.
            if (name == null)
                _Name = App.FindString("kundennummerX", index + 1);
            else
                _Name = App.FindString(name);
            lavm.PropertyChanged += Lavm_PropertyChanged;
        }

        #endregion Constructors

        #region Properties

        public string Bezeichnung
        {
            // Yields null when no supplier is selected or its label array is null.
            get { return lavm.SelectedSupplier?.KundennummernBezeichnungen?[Index]; }
            set
            {
                // With no supplier selected, the write is dropped silently and no change is
                // raised.
                if (lavm.SelectedSupplier == null) return;
                lavm.SelectedSupplier.KundennummernBezeichnungen[Index] = value;
                RaisePropertyChanged(nameof(Bezeichnung));
            }
        }

        public int Index { get; private set; }
        public string Name
        {
            get { return _Name; }
        }

        public string Nummer
        {
            // Yields null when no supplier is selected or its number array is null.
            get { return lavm.SelectedSupplier?.Kundennummern?[Index]; }
            set
            {
                if (lavm.SelectedSupplier == null) return;
                lavm.SelectedSupplier.Kundennummern[Index] = value;
                RaisePropertyChanged(nameof(Nummer));
            }
        }
        #endregion Properties

        #region Methods

        private void Lavm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name signals that all properties changed, so Nummer and
            // Bezeichnung are re-read for the new supplier.
            if (e.PropertyName == nameof(LieferantenAdressEditorViewModel.SelectedSupplier)) RaisePropertyChanged(string.Empty);
        }

        #endregion Methods
    }
}
