#region

using de.BrileTia.Core.Threading;
using de.BrileTia.UI.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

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
        public static MessageBoxResult Show(object message, string caption, MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage? icon = MessageBoxImage.Asterisk,
            WindowStartupLocation startuplocation = WindowStartupLocation.CenterOwner, bool saveWindowStates=true, bool topmost = false,
            string okLabel = null, string cancelLabel = null, string yesLabel = null, string noLabel = null, IList<KeyAction> keyActions = null, Window owner = null)
        {
            return Show(message, caption, (object)button, icon, startuplocation, saveWindowStates, topmost, okLabel, cancelLabel, yesLabel, noLabel, keyActions, owner);
        }

        /// <summary>
        /// Message box with the single button OK or Cancel.
        /// </summary>
        public static MessageBoxResult Show(object message, string caption, MetroMessageBoxButton button,
            MessageBoxImage? icon = MessageBoxImage.Asterisk,
            WindowStartupLocation startuplocation = WindowStartupLocation.CenterOwner, bool saveWindowStates = true, bool topmost = false,
            string okLabel = null, string cancelLabel = null, string yesLabel = null, string noLabel = null, IList<KeyAction> keyActions = null, Window owner = null)
        {
            return Show(message, caption, (object)button, icon, startuplocation, saveWindowStates, topmost, okLabel, cancelLabel, yesLabel, noLabel, keyActions, owner);
        }

        /// <summary>
        /// Any thread may call: the window opens on the owner's or the application's UI thread, or
        /// on a new STA thread when there is none, and the call blocks until it closes.
        /// </summary>
        static MessageBoxResult Show(object message, string caption, object button, MessageBoxImage? icon, WindowStartupLocation startuplocation, bool saveWindowStates, bool topmost,
            string okLabel, string cancelLabel, string yesLabel, string noLabel, IList<KeyAction> keyActions, Window owner)
        {
            Func<MessageBoxResult> show = () =>
            {
                var window = new MetroMessageBoxWindow(message, caption, button, icon, startuplocation,saveWindowStates, topmost, okLabel, cancelLabel, yesLabel, noLabel, keyActions, owner);
                if (window.Owner == null)
                    window.Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);

                // ShowDialog's return value is ignored; Result comes from the window itself.
                window.ShowDialog();

                return window.Result;
            };

            Dispatcher dispatcher = owner?.Dispatcher ?? Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.HasShutdownStarted)
                return dispatcher.Invoke(show);
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                return show();
            return TaskHelper.ExecuteInSTAThread(show).Result;
        }

    }
}
