/*
 * Helpers for MahApps styling on an application or a window: they merge the three MahApps style
 * dictionaries ahead of existing resources and check whether those dictionaries are present. They
 * also pick a theme, either a crimson accent around Christmas or a fixed accent on BaseLight when
 * no style is detected.
 */
using de.BrileTia.Core;
using de.BrileTia.UI;
using MahApps.Metro;
using System;
using System.Windows;

namespace de.BrileTia.Metro.Extension
{
   
    public static class MahAppExtension 
    {
        /// <summary>
        /// Pack URIs of the MahApps control, font and colour dictionaries; both AddMahAppResources
        /// overloads and ContainsMahAppsResources walk this array.
        /// </summary>
        public static readonly string[] MahAppResources;
  
        static MahAppExtension()
        {
            MahAppResources= new string[] { @"pack://application:,,,/MahApps.Metro;component/Styles/Controls.xaml", 
                @"pack://application:,,,/MahApps.Metro;component/Styles/Fonts.xaml", 
                @"pack://application:,,,/MahApps.Metro;component/Styles/Colors.xaml" };
        }

        public static void AddMahAppResources(this System.Windows.Application app)
        {
            // Walking backwards and inserting each entry at index 0 keeps the array order at the
            // front: Colors, then Fonts before it, then Controls. Dictionaries that were already
            // merged come after them and so win on lookup.
            for (int i = MahAppResources.Length - 1; i >= 0; i--)
            {
                var src = new ResourceDictionary { Source = new Uri(MahAppResources[i]) };
                app.Resources.MergedDictionaries.Insert(0, src);
            }
        }


        public static void AddMahAppResources(this MahApps.Metro.Controls.MetroWindow window)
        {
            for (int i = MahAppResources.Length - 1; i >= 0; i--)
            {
                var source = new ResourceDictionary { Source = new Uri(MahAppResources[i]) };
                window.Resources.MergedDictionaries.Insert(0, source);
            }
        }


        public static bool ContainsMahAppsResources(this System.Windows.Application app)
        {
            for (int i = 0; i < MahAppResources.Length; i++)
            {
                // Returns false at the first URI that is not found, so true means every listed
                // dictionary is present.
                if (!app.Resources.ContainsSource(new Uri(MahAppResources[i])))
                {
                    return false;
                }
            }
            return true;
        }


        public static bool SetChristmasThemeIfChristmas(this Application app)
        {
            var today = DateTime.Now;

            var christmas = new DateTime(today.Year, 12, 24);

            var chrismasStart = christmas.AddDays(-7);
            var chrismasEnd = christmas.AddDays(2);

            // The window runs from seven days before to two days after 24 December of the current
            // year, compared with the current local time.
            if (chrismasStart <= today && today <= chrismasEnd)
            {

                var theme = ThemeManager.DetectAppStyle(app);

                var accent = ThemeManager.Accents.FindItem(i => i.Name.Contains("Crimson"));


                // Keeps the detected base theme and swaps only the accent; with no detected style
                // it falls back to BaseLight.
                ThemeManager.ChangeAppStyle(app, accent, theme != null ? theme.Item1 : ThemeManager.GetAppTheme("BaseLight"));

                return true;

            }
            return false;
        }


        public static void SetDefaultThemeIfNotExisting(this MahApps.Metro.Controls.MetroWindow window)
        {

            var detected = ThemeManager.DetectAppStyle(window);
            // Only when no style is detected is the accent registered and applied, so an existing
            // theme is left alone.
            if (detected == null)
            {
               SelritiaTheme.AddAccent();

                ThemeManager.ChangeAppStyle(window, ThemeManager.GetAccent(SelritiaTheme.AccentName), ThemeManager.GetAppTheme("BaseLight"));
            }
        }


        public static void SetDefaultThemeIfNotExisting(this System.Windows.Application app)
        {

            var detected = ThemeManager.DetectAppStyle(app);
            if (detected == null)
            {
                SelritiaTheme.AddAccent();
                ThemeManager.ChangeAppStyle(app, ThemeManager.GetAccent(SelritiaTheme.AccentName), ThemeManager.GetAppTheme("BaseLight"));
            }
        }

    }
}
