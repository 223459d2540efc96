/*
 * Shows a login form and checks the entered name and password through PermissionManager.CheckLogin
 * on a worker thread. On success it encodes the username, and the password only when the save box
 * is checked, into the window-state storage's AdditionalData, then closes with DialogResult true.
 * On failure it shows a MahApps message and re-enables the login button. When the storage later
 * loads that data, the constructor's handler decodes it and refills the fields.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MahApps.Metro.Controls.Dialogs;
using de.BrileTia.UI.SaveWindowState;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    partial class LoginWindow : MahApps.Metro.Controls.MetroWindow
    {
        #region Coder

        /// <summary>
        /// Marked serializable so the window-state storage can persist it. Code turns a string into
        /// UTF-16 bytes, inverts every bit and Base64-encodes the result, and DeCode reverses this
        /// because inverting twice restores the bytes. Example: "A" is bytes 41 00, inverted to BE
        /// FF, and stored as "vv8=".
        /// </summary>
        [Serializable]
        internal struct UserNamePWStrorrage
        {
            internal string Username, Password;
            internal bool SavePassword;

            /// <summary>
            /// Null stays null, so a password left unset in a default struct passes through CodeAll
            /// and DeCodeAll unchanged.
            /// </summary>
            private string Code(string str)
            {
                if (str == null)
                {
                    return null;
                }
                byte[] cryted = System.Text.Encoding.Unicode.GetBytes(str);
                cryted = FlipBits(cryted);
                return Convert.ToBase64String(cryted);
            }

            private string DeCode(string str)
            {
                if (str == null)
                {
                    return null;
                }
                byte[] decryted = Convert.FromBase64String(str);
                decryted = FlipBits(decryted);
                return System.Text.Encoding.Unicode.GetString(decryted);
            }

            /// <summary>
            /// Works in place and returns the same array; both callers pass arrays freshly created
            /// by GetBytes or FromBase64String.
            /// </summary>
            private byte[] FlipBits(byte[] data)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = (byte)~data[i];
                }
                return data;
            }

            public void CodeAll()
            {
                Password = Code(Password);
                Username = Code(Username);
            }

            public void DeCodeAll()
            {
                Password = DeCode(Password);
                Username = DeCode(Username);
            }
        }

        #endregion

        PermissionManager manager;
        de.BrileTia.UI.SaveWindowState.SaveWindowStates sws;

        public LoginWindow(PermissionManager pm)
        {
            InitializeComponent();
            sws = de.BrileTia.UI.WindowHelper.GetSaveWindowStatesStorage(this);

            sws.AdditionalDataLoadedEvent += new EventHandler<object>((s, e) =>
                   {
                       // Additional data of any other type is ignored. Unboxing copies the struct,
                       // so DeCodeAll changes only this local copy.
                       if (!(e is LoginWindow.UserNamePWStrorrage))
                       {
                           return;
                       }
                       UserNamePWStrorrage straw = (LoginWindow.UserNamePWStrorrage)e;
                       straw.DeCodeAll();
                       uname.Text = straw.Username;
                       pwBox.Password = straw.Password;
                       savePW.IsChecked = straw.SavePassword;
                   });

            manager = pm;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void login_click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until the check ends, which also stops the Return key
            // handler from starting a second check. Name and password are copied here because the
            // worker thread may not read the controls.
            login.IsEnabled = false;
            string name = uname.Text;
            string pw = pwBox.Password;

            Task.Run(() =>
            {
                bool loginSuccess = false;
                Exception anException = null;
                try
                {
                    loginSuccess = manager.CheckLogin(name, pw);
                }
                catch (Exception exc)
                {
                    anException = exc;
                }

                // An exception counts as failure, and anException then picks the message that
                // includes its text instead of the wrong-credentials message.
                if (loginSuccess)
                {

                    // Back on the UI thread the data is stored before DialogResult is set, since
                    // setting DialogResult closes the window.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        UserNamePWStrorrage uNPW = default(UserNamePWStrorrage);
                        uNPW.Username = uname.Text;
                        if (savePW.IsChecked == true)
                        {
                            uNPW.Password = pwBox.Password;
                            uNPW.SavePassword = true;
                        }
                        uNPW.CodeAll();
                        sws.AdditionalData = uNPW;

                        this.DialogResult = true;
                    }));
                }

                else
                {
                    // Invoke returns once the async lambda reaches its first await, so login is
                    // enabled again only after the user confirms the dialog.
                    Dispatcher.Invoke(new Func<Task>(async () =>
                    {
                        var msd = new MahApps.Metro.Controls.Dialogs.MetroDialogSettings();
                        msd.AffirmativeButtonText = PResourceLoader.FindString("ok");
                        if (anException == null)
                        {
                            await this.ShowMessageAsync(PResourceLoader.FindString("fehler"), PResourceLoader.FindString("anmeldedatenFalsch"), MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative, msd);
                        }
                        else
                        {
                            await this.ShowMessageAsync(PResourceLoader.FindString("fehler"), PResourceLoader.FindString("anmeldenFehler", anException.Message), MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative, msd);
                        }
                        login.IsEnabled = true;
                    }));
                }
            });
        }

        private void MetroWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && login.IsEnabled)
            {
                // Passes null event args, which login_click never reads.
                login_click(this, null);
            }
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
            uname.Focus();
        }
    }
}
