/*
 * Code-behind for a window that lists repair orders and either works on them or, in select mode,
 * lets the caller pick one. The view model vModel is created by the XAML as the data context, so a
 * constructor can only use it after InitializeComponent. MetroWindow_KeyUp routes function keys to
 * the view model's commands. OK closes with a true dialog result, and SelectedReparatur hands the
 * chosen order back.
 */
using de.BrileTia.Core;
using de.BrileTia.Infoman.KassenDB.WPF;
using de.BrileTia.NetInfoman.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.Reparaturen
{
    [ApplicationModule("ReparaturenAnzeigen", "reparaturen")]
    [AboutButton]
    [SettingsButton]
    public partial class ReparaturenAnzeigenAuswahl : NetInfomanWindow
    {
        public ReparaturenAnzeigenAuswahl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so vModel exists before the select flag
        /// is set on it.
        /// </summary>
        public ReparaturenAnzeigenAuswahl(bool isSelecWindow) : this() => vModel.IsReparaturSelect = isSelecWindow;

        public Reparatur SelectedReparatur => vModel.SelectedReparatur;

        private void beenden_Click(object sender, RoutedEventArgs e) => Close();

        /// <summary>
        /// Each command runs only if it is enabled; F4 and F7 run the same delete-or-restore
        /// command, with true and false as the argument.
        /// </summary>
        private void MetroWindow_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                {
                    Close();
                    break;
                }
                case Key.F1:
                {
                    if (vModel.IsReparaturSelect == false)
                    {
                        
                    }

                    break;
                }

                case Key.F2:
                {
                    vModel.ReparaturDrucken.ExecuteIfEnabled();
                    break;
                }

                case Key.F3:
                {
                    vModel.ReparaturListeDrucken.ExecuteIfEnabled();
                    break;
                }

                case Key.F4:
                {
                    vModel.ReparaturLoeschenWiederherstellen.ExecuteIfEnabled(true);
                    break;
                }

                case Key.F5:
                {
                    vModel.ReparaturBearbeiten.ExecuteIfEnabled();
                    break;
                }

                case Key.F6:
                {
                    vModel.ReparaturEntgueltigLoeschen.ExecuteIfEnabled();
                    break;
                }

                case Key.F7:
                {
                    vModel.ReparaturLoeschenWiederherstellen.ExecuteIfEnabled(false);
                    break;
                }

                case Key.F8:
                {
                    // In select mode no new order can be created from the keyboard.
                    if (vModel.IsReparaturSelect == false)
                        vModel.ReparaturNeu.ExecuteIfEnabled();
                    break;
                }

                case Key.F12:
                {
                    // Focusing the search box also selects its text, through
                    // TextBox_GotKeyboardFocus.
                    searchTextBox.Focus();
                    break;
                }

                case Key.F9:
                {
                    break;
                }

                case Key.F10:
                {
                    break;
                }

                case Key.F11:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog and makes that call return
        /// true; the caller then reads SelectedReparatur.
        /// </summary>
        private void ok_Click(object sender, RoutedEventArgs e) => DialogResult = true;

        /// <summary>
        /// Selects all text on focus, so typing replaces the previous search.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox selected = sender as TextBox;
            selected.SelectAll();
        }
    }
}
