using System;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI.Controls {

    /// <summary>
    /// Interface for a Control that has a WindowType and open a Window.
    /// </summary>
    public interface IWindowOpener {

        /// <summary>
        /// Gets the type of window that will be opended by the control
        /// </summary>
        /// <returns></returns>
        Type GetWindowType();

        /// <summary>
        /// Determines whether the window is already open.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if window is open; otherwise, <c>false</c>.
        /// </returns>
        bool IsWindowOpen();

        /// <summary>
        /// Opens the window.
        /// </summary>
        /// <returns> The opend or reused window or <c>null</c> if <see cref="WindowShowOptions.SingleDialog"/> is used. </returns>
        IWindowAccess OpenWindow();
    }

    /// <summary>
    /// Menu item that open a winodw defined vy <see cref="WindowType"/>. Implements <see cref="IWindowOpener"/>
    /// </summary>
    /// <seealso cref="System.Windows.Controls.MenuItem" />
    /// <seealso cref="de.BrileTia.UI.Controls.IWindowOpener" />
    public class OpenWindowMenuItem : MenuItem, IWindowOpener {
        /// <summary>
        /// Holds the window opened in Single mode. It is per instance, so two menu items with the
        /// same WindowType each track a window of their own.
        /// </summary>
        private readonly WindowOpenerEx.ElementStorage store;

        /// <summary>
        /// The dependency property for <see cref="AutoCheck" />.
        /// </summary>
        public static readonly DependencyProperty AutoCheckProperty = DependencyProperty.Register(nameof(AutoCheck), typeof(bool), typeof(OpenWindowMenuItem), new PropertyMetadata(true));

        /// <summary>
        /// The dependency property for <see cref="ShowOptions" />.
        /// </summary>
        public static readonly DependencyProperty ShowOptionsProperty = DependencyProperty.Register(nameof(ShowOptions), typeof(WindowShowOptions), typeof(OpenWindowMenuItem), new PropertyMetadata(WindowShowOptions.Single));

        /// <summary>
        /// The dependency property for <see cref="WindowType" />.
        /// </summary>
        public static readonly DependencyProperty WindowTypeProperty = DependencyProperty.Register(nameof(WindowType), typeof(Type), typeof(OpenWindowMenuItem));

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenWindowMenuItem" /> class.
        /// </summary>
        public OpenWindowMenuItem() {
            // The store starts with no window, so IsWindowOpen is false until the first open.
            store = new WindowOpenerEx.ElementStorage();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="OpenWindowMenuItem" /> is automatically check if the window has opened.
        /// </summary>
        /// <value>
        ///   <c>true</c> if auto check; otherwise, <c>false</c>.
        /// </value>
        public bool AutoCheck {
            get {
                return (bool)GetValue(AutoCheckProperty);
            }

            set {
                SetValue(AutoCheckProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the show options that will be used for opening <see cref="WindowType"/>.
        /// </summary>
        /// <value>
        /// The show options.
        /// </value>
        public WindowShowOptions ShowOptions {
            get {
                return (WindowShowOptions)GetValue(ShowOptionsProperty);
            }

            set {
                SetValue(ShowOptionsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the window type that will be opended by this control.
        /// </summary>
        /// <value>
        /// The type of the window.
        /// </value>
        public Type WindowType {
            get {
                return (Type)GetValue(WindowTypeProperty);
            }

            set {
                SetValue(WindowTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets the type of window that will be opened by the control
        /// </summary>
        /// <returns></returns>
        public Type GetWindowType() {
            return WindowType;
        }

        /// <summary>
        /// Determines whether the window is already open
        /// </summary>
        /// <returns>
        ///   <c>true</c> if window is open; otherwise, <c>false</c>.
        /// </returns>
        public bool IsWindowOpen() {
            // This is true only for a window opened in Single mode. The Closed handler in
            // WindowOpenerEx clears the store, and the other modes never fill it.
            return store.Window != null;
        }

        /// <summary>
        /// Opens the window.
        /// </summary>
        /// <returns></returns>
        public IWindowAccess OpenWindow() {
            // The callback ties the checked state to the window's Loaded and Closed events when
            // AutoCheck is true.
            return WindowOpenerEx.OpenWindowEX(store, WindowType, ShowOptions, AutoCheck, b => IsChecked = b);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Controls.MenuItem.Click" /> routed event by using the event data that is provided.
        /// </summary>
        protected override void OnClick() {
            // The base OnClick is not called, so the Click event and any Command bound to the item
            // do not fire.
            OpenWindow();
        }
    }
}
