// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MahApps.Metro
{
    /// <summary>A named accent dictionary (accent brushes), e.g. "Crimson".</summary>
    public class Accent
    {
        public Accent(string name, Uri resourceAddress)
        {
            Name = name;
            ResourceAddress = resourceAddress;
        }

        public string Name { get; }

        public Uri ResourceAddress { get; }
    }

    /// <summary>A named base theme dictionary, e.g. "BaseLight".</summary>
    public class AppTheme
    {
        public AppTheme(string name, Uri resourceAddress)
        {
            Name = name;
            ResourceAddress = resourceAddress;
        }

        public string Name { get; }

        public Uri ResourceAddress { get; }
    }

    /// <summary>
    /// The older style API: an application or window style is an app theme plus an accent, both merged
    /// into its resources and recognised by their source address.
    /// </summary>
    public static class ThemeManager
    {
        private const string Styles = "pack://application:,,,/MahApps.Metro;component/Styles/";
        private static readonly List<Accent> accents = new List<Accent> { new Accent("Crimson", new Uri(Styles + "Accents/Crimson.xaml")) };
        private static readonly List<AppTheme> appThemes = new List<AppTheme> { new AppTheme("BaseLight", new Uri(Styles + "Accents/BaseLight.xaml")) };

        public static IEnumerable<Accent> Accents
        {
            get { lock (accents) return accents.ToList(); }
        }

        /// <summary>Registers an accent; false when one of that name exists already.</summary>
        public static bool AddAccent(string name, Uri resourceAddress)
        {
            lock (accents)
            {
                if (accents.Any(a => a.Name == name))
                    return false;
                accents.Add(new Accent(name, resourceAddress));
                return true;
            }
        }

        public static Accent GetAccent(string accentName)
        {
            return Accents.FirstOrDefault(a => a.Name == accentName);
        }

        public static AppTheme GetAppTheme(string appThemeName)
        {
            return appThemes.FirstOrDefault(t => t.Name == appThemeName);
        }

        public static Tuple<AppTheme, Accent> DetectAppStyle()
        {
            return Application.Current == null ? null : DetectAppStyle(Application.Current);
        }

        /// <summary>The app theme and accent merged into the application, or null unless both are.</summary>
        public static Tuple<AppTheme, Accent> DetectAppStyle(Application app)
        {
            return Detect(app.Resources);
        }

        /// <summary>The window's own style, else the application's.</summary>
        public static Tuple<AppTheme, Accent> DetectAppStyle(Window window)
        {
            return Detect(window.Resources) ?? DetectAppStyle();
        }

        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            Change(app.Resources, newAccent, newTheme);
        }

        public static void ChangeAppStyle(Window window, Accent newAccent, AppTheme newTheme)
        {
            Change(window.Resources, newAccent, newTheme);
        }

        private static Tuple<AppTheme, Accent> Detect(ResourceDictionary resources)
        {
            var sources = resources.MergedDictionaries.Select(d => d.Source).ToList();
            var theme = appThemes.LastOrDefault(t => sources.Contains(t.ResourceAddress));
            var accent = Accents.LastOrDefault(a => sources.Contains(a.ResourceAddress));
            return theme == null || accent == null ? null : Tuple.Create(theme, accent);
        }

        /// <summary>Removes any known app theme and accent from the resources, then merges the new ones.</summary>
        private static void Change(ResourceDictionary resources, Accent newAccent, AppTheme newTheme)
        {
            var known = new HashSet<Uri>(Accents.Select(a => a.ResourceAddress).Concat(appThemes.Select(t => t.ResourceAddress)));
            foreach (var old in resources.MergedDictionaries.Where(d => d.Source != null && known.Contains(d.Source)).ToList())
                resources.MergedDictionaries.Remove(old);
            resources.MergedDictionaries.Add(new ResourceDictionary { Source = newTheme.ResourceAddress });
            resources.MergedDictionaries.Add(new ResourceDictionary { Source = newAccent.ResourceAddress });
        }
    }
}
