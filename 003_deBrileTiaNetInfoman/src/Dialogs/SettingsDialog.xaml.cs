using de.BrileTia.Core;
using de.BrileTia.NetInfoman.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace de.BrileTia.NetInfoman.Dialogs
{
    /// <summary>
    /// Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog : NetInfomanWindow
    {
        App currentApp;

        public SettingsDialog()
        {
            InitializeComponent();
            // The dialog opens with the cache settings currently in effect, in the units of the
            // INI keys it writes back: maxage in seconds, maxmem in MB.
            currentApp = Application.Current as App;

            cacheIsEnabledCheckBox.IsChecked = App.StartParameter.CacheOptions.IsEnabled;
            cacheMaxAgeNumericUpDown.Value = App.StartParameter.CacheOptions.MaxAge?.TotalSeconds;
            cacheMaxSizeNumericUpDown.Value = App.StartParameter.CacheOptions.MemoryLimitByte / (1000 * 1000);
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            // Saving runs off the UI thread. Every control read and every dialog call goes through
            // the Dispatcher.
            Task.Run(async () =>
            {
                try
                {
                    // Dispatcher.Invoke returns the async lambda's Task; .Result waits on this
                    // worker thread for the progress controller.
                    var progress = Dispatcher.Invoke(async () => 
                        await DialogManager.ShowProgressAsync(
                            this, App.FindString("speichern"), App.FindString("bitteWarten")))
                        .Result;
                    progress.SetIndeterminate();
                    try
                    {
                        // The checkbox state is stored as "1" or "0". An empty field stores null
                        // for maxage and maxmem; a number is stored whole, as the start reads it.
                        App.StartParameter.LocalIniFile.WriteValue("NetInfoman", "enablecache",
                            Dispatcher.Invoke(() => cacheIsEnabledCheckBox.IsChecked == true ? "1" : "0"));
                        App.StartParameter.LocalIniFile.WriteValue("NetInfoman", "maxage",
                            Dispatcher.Invoke(() => ((int?)cacheMaxAgeNumericUpDown.Value)?.ToString()));
                        App.StartParameter.LocalIniFile.WriteValue("NetInfoman", "maxmem",
                            Dispatcher.Invoke(() => ((int?)cacheMaxSizeNumericUpDown.Value)?.ToString()));
                        // The ini file is read back and the databases are rebuilt, so the new
                        // cache settings apply right away.
                        App.StartParameter.LoadCacheInfoFromIni();
                        App.StartParameter.InitDatabases();
                    }
                    finally
                    {
                        // The progress dialog is closed even when writing or reinitialising fails,
                        // before any error message is shown.
                        await progress.CloseAsync();
                    }
                    Dispatcher.Invoke(() => this.DialogResult = true);
                }
                catch (Exception ex)
                {
                    await Dispatcher.Invoke(async () => 
                        await DialogManager.ShowMessageAsync(
                            this, App.FindString("fehler"), App.FindString("fehlerBeimSpeichern", ex.Message)));
                }
            });
        }
    }
}
