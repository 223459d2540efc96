/*
 * Holds the Selritia library theme. It is created and registered with the ControlzEx theme manager
 * on first access, then cached. SetAccent switches the running application to it. AddAccent
 * registers the same resource source with the MahApps ThemeManager.
 */
using ControlzEx.Theming;
using MahApps.Metro.Theming;
using System;
using System.Windows;

namespace de.BrileTia.Metro
{
    public static class SelritiaTheme
    {
        public const string AccentName = "Selritia";
        static ControlzEx.Theming.Theme _Theme;

        public static ControlzEx.Theming.Theme Theme
        {
            get
            {
                if (_Theme == null)
                {
                    // Only the first read registers the theme; later reads return the cached
                    // instance.
                    _Theme = ThemeManager.Current.AddLibraryTheme(new LibraryTheme(
                        new Uri("pack://application:,,,/LSDOTNETUIMETRO;component/Resources/Light.Selritia.xaml"),
                        MahAppsLibraryThemeProvider.DefaultInstance));

                }
                return _Theme;
            }
        }

        /// <summary>
        /// Registers the theme's resources as the accent <see cref="AccentName"/>, so GetAccent finds it.
        /// </summary>
        public static void AddAccent()
        {
            MahApps.Metro.ThemeManager.AddAccent(AccentName, Theme.Resources.Source);
        }

        public static void SetAccent()
        {
            if (Application.Current == null)
                throw new InvalidOperationException("Application.Current is not set!");

            // Reading Theme here creates and registers it if no earlier access did.
            ThemeManager.Current.ChangeTheme(Application.Current, SelritiaTheme.Theme);
        }
    }
}
