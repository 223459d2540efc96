// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace ControlzEx.Theming
{
    /// <summary>A named resource dictionary (brushes and the like) that is merged into an application.</summary>
    public class Theme
    {
        public Theme(string name, ResourceDictionary resources)
        {
            Name = name;
            Resources = resources;
        }

        public string Name { get; }

        public ResourceDictionary Resources { get; }
    }

    /// <summary>Supplies themes of a control library.</summary>
    public abstract class LibraryThemeProvider
    {
    }

    /// <summary>A theme dictionary a library brings along; its name is the file name ("Light.Selritia").</summary>
    public class LibraryTheme
    {
        public LibraryTheme(Uri resourceAddress, LibraryThemeProvider libraryThemeProvider)
        {
            Name = Path.GetFileNameWithoutExtension(resourceAddress.AbsolutePath);
            Resources = new ResourceDictionary { Source = resourceAddress };
            LibraryThemeProvider = libraryThemeProvider;
        }

        public string Name { get; }

        public ResourceDictionary Resources { get; }

        public LibraryThemeProvider LibraryThemeProvider { get; }
    }

    /// <summary>
    /// Knows the themes (the built-in "Light.Crimson" and those added by libraries) and swaps the one
    /// merged into an application's resources.
    /// </summary>
    public class ThemeManager
    {
        private readonly List<Theme> themes = new List<Theme>();

        public static ThemeManager Current { get; } = new ThemeManager();

        private ThemeManager()
        {
            themes.Add(new Theme("Light.Crimson", new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/MahApps.Metro;component/Styles/Themes/Light.Crimson.xaml")
            }));
        }

        public Theme AddLibraryTheme(LibraryTheme libraryTheme)
        {
            var theme = new Theme(libraryTheme.Name, libraryTheme.Resources);
            lock (themes)
                themes.Add(theme);
            return theme;
        }

        /// <summary>The known theme merged into the application's resources, or null.</summary>
        public Theme DetectTheme(Application app)
        {
            return Find(app.Resources.MergedDictionaries, out _);
        }

        /// <summary>Switches to the theme of that name; null when there is none.</summary>
        public Theme ChangeTheme(Application app, string themeName, bool highContrast)
        {
            Theme theme;
            lock (themes)
                theme = themes.FirstOrDefault(t => t.Name == themeName);
            return theme == null ? null : ChangeTheme(app, theme);
        }

        /// <summary>Replaces the theme merged into the application's resources with the given one.</summary>
        public Theme ChangeTheme(Application app, Theme newTheme)
        {
            var old = Find(app.Resources.MergedDictionaries, out var owner);
            if (old != null)
                owner.Remove(old.Resources);
            app.Resources.MergedDictionaries.Add(newTheme.Resources);
            return newTheme;
        }

        /// <summary>Searches the merged dictionaries, nested ones included, for a known theme.</summary>
        private Theme Find(ICollection<ResourceDictionary> dictionaries, out ICollection<ResourceDictionary> owner)
        {
            foreach (var dictionary in dictionaries)
            {
                Theme theme;
                lock (themes)
                    theme = themes.FirstOrDefault(t => t.Resources == dictionary);
                if (theme != null)
                {
                    owner = dictionaries;
                    return theme;
                }
                theme = Find(dictionary.MergedDictionaries, out owner);
                if (theme != null)
                    return theme;
            }
            owner = null;
            return null;
        }
    }
}
