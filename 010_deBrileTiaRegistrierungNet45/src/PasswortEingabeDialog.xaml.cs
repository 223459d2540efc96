using System.Windows;
using de.BrileTia.Core.Security;

namespace de.BrileTia.Registrierung.Net45
{
    /// <summary>
    /// Asks for the master password that allows a registration reset.
    /// </summary>
    internal partial class PasswortEingabeDialog : WindowBase
    {
        public PasswortEingabeDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the prompt; null when it was cancelled, otherwise whether the input is the master password.
        /// </summary>
        public static bool? IsLSPassword(string title)
        {
            var dialog = new PasswortEingabeDialog { Title = title };
            if (dialog.ShowDialog() != true)
                return null;
            return LSPassword.IsLSPassword(dialog.passwort.Password);
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
