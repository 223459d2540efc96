using System;
using System.Windows;
using System.Windows.Threading;

namespace de.BrileTia.UI
{
    /// <summary>
    /// Provides access to Window methods, properties and events. Useful for testing purposes.
    /// </summary>
    public class WindowAccessWrapper : WindowAccessWrapper<Window>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowAccessWrapper"/> class.
        /// </summary>
        /// <param name="wind">The window that the <see cref="WindowAccessWrapper"/> gets access to.</param>
        public WindowAccessWrapper(Window wind) : base(wind) { }

        #endregion Constructors

        #region Static Methods

        public static WindowAccessWrapper<T> Wrap<T>(T window) where T : Window => new WindowAccessWrapper<T>(window);

        public static WindowAccessWrapper<T> Wrap<T>() where T : Window, new() => Wrap(new T());

        #endregion Static Methods
    }

    /// <summary>
    /// Provides access to Window methods, properties and events. Useful for testing purposes.
    /// </summary>
    /// <typeparam name="T">The type of the wrapped <see cref="Window"/>.</typeparam>
    public class WindowAccessWrapper<T> : IWindowAccess where T : Window
    {
        #region Events

        public event EventHandler Closed
        {
            add { Window.Closed += value; }
            remove { Window.Closed -= value; }
        }

        public event RoutedEventHandler Loaded
        {
            add { Window.Loaded += value; }
            remove { Window.Loaded -= value; }
        }

        #endregion Events

        #region Properties

        public bool? DialogResult => Window.DialogResult;
        public Dispatcher Dispatcher => Window.Dispatcher;
        public Window Owner { get => Window.Owner; set => Window.Owner = value; }
        public string Title { get => Window.Title; set => Window.Title = value; }
        public bool Topmost { get => Window.Topmost; set => Window.Topmost = value; }
        public T Window { get; }
        public WindowState WindowState { get => Window.WindowState; set => Window.WindowState = value; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowAccessWrapper"/> class.
        /// </summary>
        /// <param name="wind">The window that the <see cref="WindowAccessWrapper"/> gets access to.</param>
        public WindowAccessWrapper(T wind)
        {
            Window = wind ?? throw new ArgumentNullException(nameof(wind));
        }
        #endregion Constructors

        #region Methods

        public bool Activate() => Window.Activate();
        public void Close() => Window.Close();
        public bool Restore() { SystemCommands.RestoreWindow(Window); return true; }
        public bool RestoreOrShow() { if (!Window.IsVisible) { Window.Show(); return false; } return Restore(); }
        public void Show() => Window.Show();
        public bool? ShowDialog() => Window.ShowDialog();

        #endregion Methods
    }
}
