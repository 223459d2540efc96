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
            MessageBoxImage? icon = null,
            WindowStartupLocation startuplocation = WindowStartupLocation.CenterOwner, bool saveWindowStates=true, bool topmost = false,
            string okLabel = null, string cancelLabel = null, string yesLabel = null, string noLabel = null, IList<KeyAction> keyActions = null, Window owner = null)
        {
            var ok = (MessageBoxResult.OK, okLabel ?? MetroStringReporter.TryFindResourceString(MetroString.Ok));
            var cancel = (MessageBoxResult.Cancel, cancelLabel ?? MetroStringReporter.TryFindResourceString(MetroString.Cancel));
            var yes = (MessageBoxResult.Yes, yesLabel ?? MetroStringReporter.TryFindResourceString(MetroString.Yes));
            var no = (MessageBoxResult.No, noLabel ?? MetroStringReporter.TryFindResourceString(MetroString.No));
            var settings = new DialogSettings(caption, topmost, saveWindowStates, startuplocation, keyActions, new object[] { button }, owner);

            switch (button)
            {
                case MessageBoxButton.OKCancel: return Show(message, icon, settings, ok, cancel);
                case MessageBoxButton.YesNo: return Show(message, icon, settings, yes, no);
                case MessageBoxButton.YesNoCancel: return Show(message, icon, settings, yes, no, cancel);
                default: return Show(message, icon, settings, ok);
            }
        }

        /// <summary>
        /// Message box with the single button OK or Cancel.
        /// </summary>
        public static MessageBoxResult Show(object message, string caption, MetroMessageBoxButton button,
            MessageBoxImage? icon = null,
            WindowStartupLocation startuplocation = WindowStartupLocation.CenterOwner, bool saveWindowStates = true, bool topmost = false,
            string okLabel = null, string cancelLabel = null, string yesLabel = null, string noLabel = null, IList<KeyAction> keyActions = null, Window owner = null)
        {
            var settings = new DialogSettings(caption, topmost, saveWindowStates, startuplocation, keyActions, new object[] { button }, owner);
            return button == MetroMessageBoxButton.Cancel
                ? Show(message, icon, settings, (MessageBoxResult.Cancel, cancelLabel ?? MetroStringReporter.TryFindResourceString(MetroString.Cancel)))
                : Show(message, icon, settings, (MessageBoxResult.OK, okLabel ?? MetroStringReporter.TryFindResourceString(MetroString.Ok)));
        }

        /// <summary>
        /// Any thread may call: the window opens on the owner's or the application's UI thread, or
        /// on a new STA thread when there is none, and the call blocks until it closes.
        /// </summary>
        static MessageBoxResult Show(object message, MessageBoxImage? icon, DialogSettings settings, params (MessageBoxResult, string)[] buttons)
        {
            Func<MessageBoxResult> show = () =>
            {
                var window = new MetroMessageBoxWindow(message, icon, settings, buttons);
                if (window.Owner == null)
                    window.Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);

                // ShowDialog's return value is ignored; Result comes from the window itself.
                window.ShowDialog();

                return window.Result;
            };

            Dispatcher dispatcher = settings.Owner?.Dispatcher ?? Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.HasShutdownStarted)
                return dispatcher.Invoke(show);
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                return show();
            return TaskHelper.ExecuteInSTAThread(show).Result;
        }

    }
}
