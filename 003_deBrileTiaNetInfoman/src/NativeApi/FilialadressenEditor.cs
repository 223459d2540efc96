using de.BrileTia.NetInfoman.FilialadressenBearbeiten;
using LSDOTNETUIMETRO;
using System;

namespace de.BrileTia.NetInfoman.NativeApi
{
    /// <summary>
    /// Funktionen zur Nutzung des Filialadressen Editorfensters aus unmanagedem Code
    /// </summary>
    public static class FilialadressenEditor
    {
        /// <summary>
        /// Gibt an, ob das Filialadressen editor Fenster momentan geöffnet ist.
        /// </summary>
        /// <returns></returns>
        public static bool IsOpen()
        {
            // Only checks whether a window of this type is open, and works for any caller.
            return WindowManager.IsOpen(typeof(FilialadressEditor));
        }
        /// <summary>
        /// Öffnet das Filialadressen Editor Fenster ohne zu blockieren.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="menuID"></param>
        public static void Show(IntPtr parent, uint menuID)
        {
            // Returns at once. The menu ID is passed on with the native parent handle.
            WindowManager.Show<FilialadressEditor>(parent, menuID);
        }
        /// <summary>
        /// Öffnet das Filialadressen Editor Fenster und blockiert.
        /// </summary>
        /// <param name="parent"></param>
        public static void ShowDialog(IntPtr parent)
        {
            // Blocks the calling native thread until the editor window closes.
            WindowManager.ShowDialog<FilialadressEditor>(parent);
        }
    }
}
