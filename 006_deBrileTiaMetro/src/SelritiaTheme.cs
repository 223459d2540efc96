/*
 * Registers the named accent from its pack resource with the MahApps ThemeManager and applies it
 * to the running application.
 */
using MahApps.Metro;
using System;
using System.Windows;

namespace de.BrileTia.Metro
{
    public static class SelritiaTheme
    {
        public const string AccentName = "Selritia";

        public static void AddAccent()
        {
            ThemeManager.AddAccent(AccentName, new Uri(@"pack://application:,,,/OBVEVAN;component/Resources/SelritiaAccent.xaml"));
        }


        public static void SetAccent()
        {
            if (Application.Current == null)
            {
                throw new InvalidOperationException("Application.Current is not set!");
            }

            // Keeps the currently detected base theme and changes only the accent, which is looked
            // up by name and so needs AddAccent to have registered it.
            var detected = ThemeManager.DetectAppStyle();
            ThemeManager.ChangeAppStyle(Application.Current, ThemeManager.GetAccent(AccentName), detected.Item1);

        }
    }
}
