using System;
using System.Windows;
using System.Windows.Threading;

namespace de.BrileTia.UI
{
    /// <summary>
    /// The members of a window that openers and dialog controllers use, so a plain
    /// <see cref="Window"/> (through <see cref="WindowAccessWrapper"/>) and a dialog controller can
    /// be handled alike.
    /// </summary>
    public interface IWindowAccess
    {
        event EventHandler Closed;
        event RoutedEventHandler Loaded;

        bool? DialogResult { get; }
        Dispatcher Dispatcher { get; }
        Window Owner { get; set; }
        string Title { get; set; }
        bool Topmost { get; set; }
        WindowState WindowState { get; set; }

        bool Activate();
        void Close();
        bool Restore();
        bool RestoreOrShow();
        void Show();
        bool? ShowDialog();
    }
}
