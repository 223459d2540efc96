/*
 * Bare WPF application class; MahAppsHelper always adds resources when it runs.
 */
using System.Windows;

namespace de.BrileTia.Metro
{
    internal class App : Application
    {
        public App()
        {

        }
    }
}
