/*
 * Backs a registration entry form. It owns a lazily created form-data object, recomputes
 * FormIsValid on every property change of that object, and exposes a command that fills the form
 * from a customer number. TryLoadFromExistingRegistration runs on a background task: it fetches a
 * form by software name and copies its values in only when the machine lookup succeeds. Both
 * loading paths reset IsLoading in a finally block, so the flag clears even when a lookup throws.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Metro.Dialogs;

namespace de.BrileTia.Registrierung.Net45
{
    internal class RegistrierungEingabeViewModel : NotifyBase
    {
        private TaskRelayICommand _AdressdatenHolen;
        private bool _FormIsValid;
        private bool _IsLoading;
        private NotifyRegFormData _RegFormData;

        public System.Windows.Input.ICommand AdressdatenHolen
        {
            get
            {
                if (_AdressdatenHolen == null)
                {
                    // The command can execute only for customer numbers above 9000. For example,
                    // 9500 enables the lookup, but FormIsValid still needs at least 9876.
                    _AdressdatenHolen = new TaskRelayICommand(p => RegFormData.Kundennummer > 9000,
                        (o, dispatcher) =>
                        {
                            try
                            {
                                IsLoading = true;
                                try
                                {
                                    de.BrileTia.Registrierung.Registrierung.FillFormFromExistingCustomerNumber(RegFormData);
                                }
                                finally
                                {
                                    // The inner finally clears IsLoading before the outer catch
                                    // shows the error box, so the loading state ends before the
                                    // modal dialog opens.
                                    IsLoading = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                MetroMessageBox.Show(ex.ToDetailedString(), StringResourceLoader.Instance.FindString("error"), MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        });
                }
                return _AdressdatenHolen;
            }
        }

        public bool FormIsValid
        {
            get => _FormIsValid;
            set
            {
                _FormIsValid = value;
                RaisePropertyChanged(nameof(FormIsValid));
            }
        }

        public bool IsLoading
        {
            get => _IsLoading;
            set
            {
                _IsLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public NotifyRegFormData RegFormData
        {
            get
            {
                // The object is created once, on first access, and the handler is attached only
                // here. Each instance therefore gets exactly one subscription, and validation
                // follows every later property change.
                if (_RegFormData == null)
                {
                    _RegFormData = new NotifyRegFormData();
                    _RegFormData.PropertyChanged += RegFormData_PropertyChanged;
                }
                return _RegFormData;
            }
        }

        public void TryLoadFromExistingRegistration()
        {
            Task.Run(() =>
            {
                IsLoading = true;
                try
                {
                    var regForm = de.BrileTia.Registrierung.Registrierung.GetRegform(RegFormData.Softwarename, false);
                    // Values are copied back only when the machine lookup returns true; otherwise
                    // RegFormData keeps its current contents.
                    if (de.BrileTia.Registrierung.Registrierung.FillFormFromExistingMaschine(regForm))
                    {
                        RegFormData.CopyValuesToThis(regForm);
                    }
                }
                finally
                {
                    IsLoading = false;
                }
            });
        }

        private void RegFormData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null text field makes its ?.Length comparison false, so any missing field
            // invalidates the form. For example, a PLZOrt of "12" has length 2 and fails the
            // minimum of 3. Until the first property change, FormIsValid keeps its default of
            // false.
            FormIsValid = RegFormData.Kundennummer >= 9876
                                && RegFormData.Firma?.Length >= 2
                                && RegFormData.Adresse?.Length >= 2
                                && RegFormData.PLZOrt?.Length >= 3
                                && RegFormData.Standort?.Length >= 2;
        }
    }
}
