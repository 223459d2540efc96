#region

using System.Windows;

#endregion

namespace de.BrileTia.Metro.Dialogs
{
    /// <summary>
    /// Synchronous message box built as a Metro window; it blocks until the window closes.
    /// </summary>
    public static class MetroMessageBox
    {

        /// <summary>
        /// Creates a metro message box
        /// </summary>
        /// <remarks>the resources for the messageboxbuttons should be 'added'(i.e BaseLight)</remarks>
        /// <param name="message">der Text in der MessageBox</param>
        /// <param name="caption">der Titel der MessageBox</param>
        /// <param name="button">was für Buttons in der MessageBox sind</param>
        /// <param name="icon">welches Icon in der Messagebox</param>
        /// <returns>MessageBoxResult</returns>
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.Asterisk,
            WindowStartupLocation startuplocation = WindowStartupLocation.CenterOwner, bool saveWindowStates=true)
        {
    
            var window = new MetroMessageBoxWindow(message, caption, button, icon, startuplocation,saveWindowStates);

            // ShowDialog's return value is ignored; Result comes from the window itself.
            window.ShowDialog();

            return window.Result;
        }

    }
}
