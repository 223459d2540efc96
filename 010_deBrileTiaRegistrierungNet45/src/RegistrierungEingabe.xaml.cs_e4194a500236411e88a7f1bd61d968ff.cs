/*
 * Collects registration data for a software product in a dialog whose view model is seeded from a
 * given form. OK copies the view model data into a fresh form, writes it, checks the registration
 * with a progress bar, and closes with a true result only when the check reports no exception. Any
 * failure shows all messages in an error box instead. Return triggers the same path while OK is
 * enabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ControlzEx;
using de.BrileTia.Core;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.Registrierung;

namespace de.BrileTia.Registrierung.Net45 {
    internal partial class RegistrierungEingabe : WindowBase {
        public RegistrierungEingabe(IRegForm sourceForm) {
            InitializeComponent();
            this.Title = TryFindResource("registrationActivation") + " - " + sourceForm.Softwarename;
            this.vModel.RegFormData.CopyValuesToThis(sourceForm);

            this.vModel.TryLoadFromExistingRegistration();
        }

        /// <summary>
        /// Set at the start of every OK attempt, so it can also hold a form from a failed attempt.
        /// </summary>
        public IRegForm NeueForm { get; private set; }
        public StatusResponse NeuerStatus { get; internal set; }

        private void AdressdatenHolen_DataLoadedEvent(object sender, EventArgs e) {
            this.Dispatcher.Invoke((Action)(() => {
                FocusManager.SetFocusedElement(this, standort);
                KeyboardNavigationEx.Focus(standort);
                standort.SelectAll();
            }));
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
        }

        /// <summary>
        /// Passes null event args, which Ok_Click never reads.
        /// </summary>
        private void MetroWindow_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return && ok.IsEnabled == true) {
                Ok_Click(this, null);
            }

        }


        private void Ok_Click(object sender, RoutedEventArgs e) {
            try
            {
                this.NeueForm = de.BrileTia.Registrierung.Registrierung.GetRegform(vModel.RegFormData.Softwarename, false);
                this.NeueForm.CopyValuesToThis(this.vModel.RegFormData);

                NeueForm.Write();

                this.NeuerStatus = Registrierung.RegistrierungPruefenMitLadebalken(NeueForm);

                if (NeuerStatus.Exception != null)
                {
                    // Rethrowing sends the check's failure to the same message box as write
                    // errors, and the dialog stays open.
                    throw new Exception("", NeuerStatus.Exception);
                }
                this.DialogResult = true;
        }
            catch(Exception ex)
            {
                MetroMessageBox.Show(ex.GetAllMessages(), StringResourceLoader.Instance.FindString("error"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
    }
}
