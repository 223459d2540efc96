using System.Windows;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// Asks for a new password.
    /// </summary>
    partial class PasswordEnterWindow : MahApps.Metro.Controls.MetroWindow
    {
        public PasswordEnterWindow()
        {
            InitializeComponent();
        }

        public string Password { get; private set; }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            Password = pwBox.Password;
            DialogResult = true;
        }
    }
}
