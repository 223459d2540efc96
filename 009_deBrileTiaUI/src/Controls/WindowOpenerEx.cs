using System;
using System.Windows;

namespace de.BrileTia.UI.Controls {

    /// <summary>
    /// A helper for <see cref="IWindowOpener"/>.
    /// </summary>
    public static class WindowOpenerEx {
        /// <summary>
        /// Opens the window.
        /// </summary>
        /// <param name="stor">The object with <see cref="ElementStorage.Window"/> property is used for tracking the opend <see cref="IWindowAccess"/> in Mode <see cref="WindowShowOptions.Single"/>.</param>
        /// <param name="windowType">The window type.</param>
        /// <param name="showOption">The show option.</param>
        /// <param name="autoCheck">if set to <c>true</c> [automatic check].</param>
        /// <param name="checkUncheckCallback">The check uncheck callback.</param>
        /// <returns>
        /// The opend or reused window or <c>null</c> if <see cref="WindowShowOptions.SingleDialog"/> is used.
        /// </returns>
        /// <exception cref="System.ArgumentException">Invalid ShowOption</exception>
        public static IWindowAccess OpenWindowEX(ElementStorage stor, Type windowType, WindowShowOptions showOption, bool autoCheck, Action<bool> checkUncheckCallback) {
            // Only Single mode reuses a window and returns it; the dialog and multiple modes
            // return null.
            switch (showOption) {
                case WindowShowOptions.Single: {
                        if (stor.Window == null) {
                            stor.Window = CreateInstance(windowType);

                            // Clearing the store on close lets the next call create a new window
                            // instead of activating a closed one.
                            stor.Window.Closed += (s, e) => {
                                stor.Window = null;
                            };

                            if (autoCheck) {
                                // The callbacks are attached only when the window is created, so a
                                // window reused later keeps the auto-check choice made at
                                // creation.
                                stor.Window.Loaded += (s, e) => checkUncheckCallback(true);
                                stor.Window.Closed += (s, e) => checkUncheckCallback(false);
                            }

                            stor.Window.Show();
                        } else {
                            // A minimized window is restored before activation, because activating
                            // alone would leave it minimized.
                            if (stor.Window.WindowState == WindowState.Minimized) {
                                stor.Window.Restore();
                            }

                            stor.Window.Activate();
                        }

                        return stor.Window;
                    }

                case WindowShowOptions.SingleDialog: {
                        // ShowDialog blocks until the dialog closes, and the dialog is not tracked
                        // in the store.
                        CreateInstance(windowType).ShowDialog();
                    }

                    break;

                case WindowShowOptions.Multiple: {
                        CreateInstance(windowType).Show();
                    }

                    break;

                default:
                    throw new ArgumentException("Invalid ShowOption");
            }

            return null;
        }

        private static IWindowAccess CreateInstance(Type type) {
            if (type == null) {
                throw new InvalidOperationException("Type is null");
            }

            // IWindowAccess types are created directly; plain WPF Windows are wrapped. Either way
            // the type needs a public parameterless constructor for Activator.CreateInstance.
            if (typeof(IWindowAccess).IsAssignableFrom(type)) {
                return (IWindowAccess)Activator.CreateInstance(type);
            }

            if (typeof(Window).IsAssignableFrom(type)) {
                return WindowAccessWrapper.Wrap((Window)Activator.CreateInstance(type));
            }

            throw new InvalidOperationException("Type is not WPF Window or IWindowAccess!");
        }

        /// <summary>
        /// A object for tracking the opend <see cref="IWindowAccess"/> in Mode <see cref="WindowShowOptions.Single"/>.
        /// </summary>
        public class ElementStorage {
            /// <summary>
            /// Gets or sets the window.
            /// </summary>
            public IWindowAccess Window { get; set; }
        }
    }
}
