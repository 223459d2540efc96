// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using ControlzEx.Theming;

namespace MahApps.Metro.Theming
{
    /// <summary>The provider of this library's themes, handed to <see cref="LibraryTheme"/>.</summary>
    public class MahAppsLibraryThemeProvider : LibraryThemeProvider
    {
        public static readonly MahAppsLibraryThemeProvider DefaultInstance = new MahAppsLibraryThemeProvider();
    }
}
