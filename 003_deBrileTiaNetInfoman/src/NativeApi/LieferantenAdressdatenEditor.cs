using de.BrileTia.NetInfoman.LieferantenAdressdaten;
using LSDOTNETUIMETRO;
using System;

namespace de.BrileTia.NetInfoman.NativeApi
{
    /// <summary>
    /// Funktionen zur Nutzung des Lieferantenadresseneditor Fensters aus unmanagedem Code
    /// </summary>
    public static class LieferantenAdressdatenEditor
    {
        /// <summary>
        /// Gibt an, ob das Lieferantenadressdaten Editorfenster momentan geöffnet ist.
        /// </summary>
        /// <returns></returns>
        public static bool IsOpen()
        {
            // Only checks whether a window of this type is open, not which supplier it shows.
            return WindowManager.IsOpen(typeof(LieferantenAdressEditor));
        }
        /// <summary>
        /// Öffnet das Lieferantenadressdaten Editor Fenster ohne zu blockieren.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="menuID"></param>
        public static void Show(IntPtr parent, uint menuID)
        {
            // Returns at once. The menu ID is handed to the window manager together with the
            // native parent handle.
            WindowManager.Show<LieferantenAdressEditor>(parent, menuID);
        }
        /// <summary>
        /// Öffnet das Lieferantenadressdaten Editor Fenster und blockiert.
        /// </summary>
        /// <param name="parent"></param>
        public static void ShowDialog(IntPtr parent)
        {
            // Blocks until the supplier address editor closes, with the native window as its
            // owner.
            WindowManager.ShowDialog<LieferantenAdressEditor>(parent);
        }

    }
}
