/*
 * A tile that opens a window of a configured type when clicked and exposes whether that window is
 * open. Each click calls OpenWindow, which hands the window type, show options and a per-tile
 * storage object to WindowOpenerEx.OpenWindowEX together with a callback; that callback is the
 * only path that updates the read-only IsWindowOpen property. The same class also answers the
 * IWindowOpener interface from its own properties.
 */
using System;
using System.Windows;
using de.BrileTia.UI;
using de.BrileTia.UI.Controls;
using MahApps.Metro.Controls;

namespace de.BrileTia.Metro.Controls
{
    /// <summary>
    /// Represents a special <see cref="Tile"/> that allows the opening of a window.
    /// </summary>
    public class OpenWindowTile : Tile, IWindowOpener
    {
        /// <summary>
        /// Identifies the dependency property <see cref="IsWindowOpenProperty"/>.
        /// </summary>
        public static readonly DependencyProperty IsWindowOpenProperty;

        /// <summary>
        /// Identifies the dependency property <see cref="ShowOptionsProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ShowOptionsProperty =
            DependencyProperty.Register("ShowOptions", typeof(WindowShowOptions), typeof(OpenWindowTile), new PropertyMetadata(WindowShowOptions.None));

        /// <summary>
        /// Identifies the dependency property <see cref="WindowTypeProperty"/>.
        /// </summary>
        public static readonly DependencyProperty WindowTypeProperty =
            DependencyProperty.Register("WindowType", typeof(Type), typeof(OpenWindowTile));

        /// <summary>
        /// Read-only registration, starting at false; writes go through this key via the protected
        /// setter.
        /// </summary>
        private static readonly DependencyPropertyKey IsWindowOpenPropertyKey =
            DependencyProperty.RegisterReadOnly("IsWindowOpen", typeof(bool), typeof(OpenWindowTile), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// One storage object per tile, kept for the tile's lifetime and passed to every
        /// OpenWindowEX call, so repeated clicks share the same state.
        /// </summary>
        private readonly WindowOpenerEx.ElementStorage store = new WindowOpenerEx.ElementStorage();

        static OpenWindowTile()
        {
            // The key is registered by its field initializer first, so its public identifier can
            // be taken here.
            IsWindowOpenProperty = IsWindowOpenPropertyKey.DependencyProperty;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="OpenWindowTile"/>.
        /// </summary>
        public OpenWindowTile()
        {
        }

        /// <summary>
        /// Determines whether the window is open.
        /// </summary>
        public bool IsWindowOpen
        {
            get { return (bool)GetValue(IsWindowOpenProperty); }
            // Protected, so only this class and subclasses can change the flag; the callback in
            // OpenWindow uses it.
            protected set { SetValue(IsWindowOpenPropertyKey, value); }
        }

        /// <summary>
        /// Gets or sets window show options.
        /// </summary>
        public WindowShowOptions ShowOptions
        {
            // Defaults to WindowShowOptions.None when not set.
            get { return (WindowShowOptions)GetValue(ShowOptionsProperty); }
            set { SetValue(ShowOptionsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the type of the window being opened.
        /// </summary>
        public Type WindowType
        {
            get { return (Type)GetValue(WindowTypeProperty); }
            set { SetValue(WindowTypeProperty, value); }
        }

        /// <summary>
        /// Returns the type of the window being opened.
        /// </summary>
        /// <returns>The value of the property <see cref="WindowType"/>.</returns>
        public Type GetWindowType()
        {
            // Returns the property unchanged, including null when no type was set.
            return WindowType;
        }

        /// <summary>
        /// Opens a window.
        /// </summary>
        /// <returns>Returns instance of the window.</returns>
        public IWindowAccess OpenWindow()
        {
            // The lambda writes the bool it receives into IsWindowOpen, so the tile's state
            // follows whatever OpenWindowEX reports.
            return WindowOpenerEx.OpenWindowEX(store, WindowType, ShowOptions, true, (bool b) => IsWindowOpen = b);
        }

        /// <summary>
        /// Implemented explicitly because C# does not allow a method and a property with the same
        /// name on one class; callers through the interface get the property's value.
        /// </summary>
        bool IWindowOpener.IsWindowOpen()
        {
            return IsWindowOpen;
        }

        /// <summary>
        /// Executed when clicked.
        /// </summary>
        protected override void OnClick()
        {
            // The returned window handle is discarded; the tile keeps track through IsWindowOpen.
            OpenWindow();
        }
    }
}
