/*
 * Decides whether the MahApps styles and a default theme must be merged into a given resource
 * dictionary, and merges them. ApplyMahAppsIfRequiered runs two checks in order: first the fixed
 * MahApps style URIs, then the Selritia theme. Each check answers yes when there is no running
 * application or the running one is App. Otherwise it inspects the application's own resources, so
 * an application that already loaded these gets no second copy. A seasonal theme switch is also
 * offered.
 */
using de.BrileTia.UI;
using de.BrileTia.UI.Dialogs;
using de.BrileTia.UI.Resources;
using ControlzEx;
using ControlzEx.Theming;
using MahApps.Metro.Theming;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;
using System.Windows.Markup;
using DateTime = System.DateTime;
using de.BrileTia.UI.SaveWindowState;
using de.BrileTia.Core;

namespace de.BrileTia.Metro
{
    public static class MahAppsHelper
    {
        public static readonly string[] MahAppResources =
        {
            "pack://application:,,,/MahApps.Metro;component/Styles/Controls.xaml",
            "pack://application:,,,/MahApps.Metro;component/Styles/Fonts.xaml",
        };

        public static bool AddDefaultThemeIfReqiered(ResourceDictionaryProxy proxy)
        {
            if (!CheckIfSetDefaultThemeIsReqiered())
                return false;

            SetDefaultTheme(proxy);
            return true;

        }

        public static void AddMahAppResources(ResourceDictionaryProxy proxy)
        {
            // Walking backwards while inserting at index 0 keeps the array order at the front.
            // Fonts goes in first, then Controls lands before it, giving [Controls, Fonts,
            // existing…]. Dictionaries merged later win lookups, so the existing ones can override
            // these.
            for (int i = (MahAppResources.Length - 1); i >= 0; i--)
            {
                ResourceDictionary resourceDictionary = new ResourceDictionary()
                {
                    Source = new Uri(MahAppResources[i])
                };
                proxy.Dictionary.MergedDictionaries.Insert(0, resourceDictionary);


            }

        }

        public static bool AddMahAppResourcesIfReqiered(ResourceDictionaryProxy proxy)
        {
            if (!CheckIfAddMahAppResourcesIsReqiered())
                return false;

            AddMahAppResources(proxy);
            return true;
        }

        public static void ApplyMahAppsIfRequiered(ResourceDictionaryProxy proxy)
        {
            // The return values are ignored; each step is skipped or done on its own.
            AddMahAppResourcesIfReqiered(proxy);
            AddDefaultThemeIfReqiered(proxy);
        }

        public static bool CheckIfAddMahAppResourcesIsReqiered()
        {
            if (Application.Current == null)
                return true;

            if (Application.Current is App)
                return true;

            return !ContainsMahAppsResources(Application.Current);
        }

        public static bool CheckIfSetDefaultThemeIsReqiered()
        {
            if (Application.Current == null)
                return true;

            if (Application.Current is App)
                return true;

            return !HasAppThemeAndAccent(Application.Current);
        }

        /// <summary>
        /// True only if every URI in MahAppResources is already among the application's resources.
        /// A single missing URI makes the caller add them all.
        /// </summary>
        public static bool ContainsMahAppsResources(this Application app)
        {
            for (int i = 0; i < MahAppResources.Length; i++)
            {
                if (!app.Resources.ContainsSource(new Uri(MahAppResources[i])))
                    return false;
            }
            return true;

        }

        public static bool HasAppThemeAndAccent(this Application app)
        {
            try
            {
                // Any exception from theme detection counts as no theme found, so the caller
                // merges the default theme.
                return ThemeManager.Current.DetectTheme(app) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool SetChristmasThemeIfChristmas(this Application app)
        {
            DateTime dt = DateTime.Now;
            DateTime christmas = new DateTime(dt.Year, 12, 24);
            // The window runs from midnight on 17 December to midnight starting 26 December. For
            // example, 25 December at 18:00 matches and 26 December at 08:00 does not.
            DateTime startChrisHolidays = christmas.AddDays(-7);
            DateTime endChrisHolidays = christmas.AddDays(+2);
            if (startChrisHolidays <= dt && dt <= endChrisHolidays)
            {
                ThemeManager.Current.ChangeTheme(app, "Light.Crimson", false);
                return true;
            }

            return false;
        }

        public static void SetDefaultTheme(ResourceDictionaryProxy proxy)
        {
            // Appended last, so its keys override any earlier merged dictionary in the same proxy.
            proxy.Dictionary.MergedDictionaries.Add(SelritiaTheme.Theme.Resources);
        }

    }
}
