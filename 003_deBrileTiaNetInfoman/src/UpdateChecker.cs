using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace de.BrileTia.NetInfoman
{
    /// <summary>
    /// Looks in the background for a newer NetInfoman beside the Infoman installation's INI file
    /// (where the installation's updates put it) and tells the user when there is one.
    /// </summary>
    internal static class UpdateChecker
    {
        public static Task LoadAsync(bool isKasse, string iniFile)
        {
            var dispatcher = Application.Current?.Dispatcher;
            return Task.Run(() =>
            {
                try
                {
                    var dir = Path.GetDirectoryName(Path.GetFullPath(iniFile));
                    var running = Assembly.GetExecutingAssembly();
                    var candidate = Path.Combine(dir, Path.GetFileName(running.Location));
                    if (!File.Exists(candidate) || string.Equals(Path.GetFullPath(candidate), running.Location, StringComparison.OrdinalIgnoreCase))
                        return;
                    var available = AssemblyName.GetAssemblyName(candidate).Version;
                    if (available <= running.GetName().Version)
                        return;
                    App.TraceSource.TraceInformation("Update available (" + (isKasse ? "till" : "back office") + "): " + candidate + " " + available);
                    dispatcher?.BeginInvoke(new Action(() => MessageBox.Show(
                        App.FindString("updateVerfuegbar", available, candidate), "NetInfoman", MessageBoxButton.OK, MessageBoxImage.Information)));
                }
                catch (Exception e)
                {
                    // A failed check only leaves the running version in place.
                    App.TraceSource.TraceInformation("Update check failed: " + e.Message);
                }
            });
        }
    }
}
