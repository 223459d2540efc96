using de.BrileTia.NetInfoman.Mengenschluessel;
using LSDOTNETUIMETRO;
using System;

namespace de.BrileTia.NetInfoman.NativeApi
{
    /// <summary>
    /// Funktionen zur Nutzung des Mengenschüssel Editorfensters aus unmanagedem Code
    /// </summary>
    public static class MengenschluesselEditor
    {
        /// <summary>
        /// Gibt an, ob das Mengenschüssel editor Fenster momentan geöffnet ist.
        /// </summary>
        /// <returns></returns>
        public static bool IsOpen()
        {
            // The type checked is MengenschluesselBearbeiten, the same one opened below.
            return WindowManager.IsOpen(typeof(MengenschluesselBearbeiten));
        }
        /// <summary>
        /// Öffnet das Mengenschlüssel Editor Fenster ohne zu blockieren.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="menuID"></param>
        public static void Show(IntPtr parent, uint menuID)
        {
            // Returns at once. The menu ID goes along with the native parent handle.
            WindowManager.Show<MengenschluesselBearbeiten>(parent, menuID);
        }
        /// <summary>
        /// Öffnet das Mengenschlüssel Editor Fenster und blockiert.
        /// </summary>
        /// <param name="parent"></param>
        public static void ShowDialog(IntPtr parent)
        {
            // Blocks the native caller until the editor window has closed.
            WindowManager.ShowDialog<MengenschluesselBearbeiten>(parent);
        }

    }
}
