/*
 * Wraps a WPF window of type T that subclasses build in GetDialogInstance, so callers on any
 * thread can show, wait for, restore and close it. Show and ShowDialog run CreateInstance directly
 * on an STA caller and otherwise hand it to ExecuteInSTAThread. Handlers attached to the new
 * window set or reset a ManualResetEvent and IsClosed on Loaded and Closed. WaitForOpenWindow, the
 * implicit conversion to T and Close(true) block on that event. Owner, Title, Topmost,
 * WindowStartupLocation and WindowState keep a field copy and, once a window exists, also read and
 * write the window through its dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using System.Diagnostics;
using System.Windows.Threading;
using de.BrileTia.Core;
using de.BrileTia.Core.Threading;
using de.BrileTia.Core.Diagnostics;

namespace de.BrileTia.UI.Dialogs
{
    public abstract partial class DialogBase<T> : DialogBaseTrace, IWindowAccess, IDialogSettings where T : Window
    {
        #region Private fields

        private Window _Owner;
        private string _Title;
        private bool _Topmost;
        /// <summary>
        /// Signaled from the window's Loaded until its Closed, and reset again before each Show or
        /// ShowDialog.
        /// </summary>
        private ManualResetEvent _WaitForOpenWindowHandle;
        private WindowStartupLocation _WindowStartupLocation;
        private WindowState _WindowState;

        #endregion

        #region Protected fields

        /// <summary>
        /// Show and ShowDialog throw NotSupportedException when the matching flag is false.
        /// </summary>
        protected abstract bool AllowShow { get; }
        protected abstract bool AllowShowDialog { get; }

        #endregion

        #region IWindowAccess

        /// <summary>
        /// Set by the most recent CreateInstance and not cleared when the window closes, so it can
        /// still refer to a closed window; IsClosed tells the two states apart.
        /// </summary>
        public T Window { get; private set; }
        private T CreateInstance(bool showDialog)
        {
            var ret = GetDialogInstance();

            // The event is set first so threads blocked in WaitForOpenWindow resume; then
            // subscribers get Loaded and the window is activated.
            ret.Loaded += (s, e) =>
            {
                _WaitForOpenWindowHandle.Set();
                Loaded?.Invoke(s, e);

                IsClosed = false;

                Activate();
            };

            // The OnClosed hook runs before the public event. Resetting the event last makes later
            // waits block until another window loads.
            ret.Closed += (s, e) =>
            {
                OnClosed(ret);
                Closed?.Invoke(s, e);

                IsClosed = true;

                _WaitForOpenWindowHandle.Reset();
            };

            // Only modal dialogs get an owner from TryGetOwner; a modeless Show leaves the new
            // window's Owner unset.
            if (showDialog)
            {
                ret.Owner = TryGetOwner();
            }

            // Assigned after the handlers are attached but before the caller shows the window.
            Window = ret;
            return ret;
        }

        protected abstract T GetDialogInstance();

        public bool AutoSetOwner { get; set; } = true;

        public event EventHandler Closed;
        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Null while no window has been created.
        /// </summary>
        public virtual bool? DialogResult => ((Window)Window)?.DialogResult;
        public override Dispatcher Dispatcher => ((DispatcherObject)Window)?.Dispatcher;
        public bool IsClosed { get; private set; }

        public virtual IList<KeyAction> KeyActions { get; set; }

        public Window Owner
        {
            // With a window, the value is read on the window's thread via Invoke; otherwise the
            // stored field is returned. The setter writes both, so the field always holds the last
            // value set, and the other forwarding properties below follow the same pattern.
            get => Window != null ? Window.Dispatcher.Invoke<Window>(() => Window.Owner) : _Owner;
            set
            {
                if (Window != null)
                {
                    Window.Dispatcher.Invoke<Window>(() => Window.Owner = value);
                }

                _Owner = value;
            }
        }

        public virtual bool SaveWindowStates { get; set; }

        public virtual string Title
        {
            get => Window != null ? Window.Dispatcher.Invoke(() => Window.Title) : _Title;
            set
            {
                if (Window != null)
                    Window.Dispatcher.Invoke(() => Window.Title = value);

                _Title = value;
            }
        }
        public virtual bool Topmost
        {
            get => Window != null ? Window.Dispatcher.Invoke(() => Window.Topmost) : _Topmost;
            set
            {
                if (Window != null)
                    Window.Dispatcher.Invoke(() => Window.Topmost = value);

                _Topmost = value;
            }
        }
        public WaitHandle WaitForOpenWindowHandle => _WaitForOpenWindowHandle;
        public WindowStartupLocation WindowStartupLocation
        {
            get => Window != null ? Window.Dispatcher.Invoke(() => Window.WindowStartupLocation) : _WindowStartupLocation;
            set
            {
                if (Window != null)
                    Window.Dispatcher.Invoke(() => Window.WindowStartupLocation = value);

                _WindowStartupLocation = value;
            }
        }

        public WindowState WindowState
        {
            get => Window != null ? Window.Dispatcher.Invoke(() => Window.WindowState) : _WindowState;
            set
            {
                if (Window != null)
                    Window.Dispatcher.Invoke(() => Window.WindowState = value);

                _WindowState = value;
            }
        }

        /// <summary>
        /// Lookup order: an explicit Owner first, then null if AutoSetOwner is off, otherwise the
        /// application's active window.
        /// </summary>
        protected virtual System.Windows.Window TryGetOwner()
        {
            if (Owner != null)
            {
                return Owner;
            }
            else if (!AutoSetOwner)
            {
                return null;
            }
            else
            {
                AppEx application = Application.Current as AppEx;

                if (application == null) return null;

                Window owner = application.ActiveWindow;

                if (owner == null) return null;
                // An active window on another dispatcher is skipped, because WPF requires an owner
                // to belong to the same thread as the window it owns.
                if (!owner.Dispatcher.CheckAccess()) return null;

                return owner;
            }
        }

        #endregion

        #region Ctor

        public DialogBase()
        {
            // Starts unsignaled, so waits block until the first window loads.
            _WaitForOpenWindowHandle = new ManualResetEvent(false);
        }

        #endregion

        #region Operators

        /// <summary>
        /// Blocks until a window has loaded, so the returned window has finished loading; a null
        /// dialog converts to default(T).
        /// </summary>
        public static implicit operator T(DialogBase<T> box)
        {
            if (box == null)
                return default(T);

            box.WaitForOpenWindow();
            return box.Window;
        }

        #endregion

        #region Open and close methods

        public delegate void OnShowClosedCallback(bool? showDialogResult, DialogBase<T> dialog);

        /// <summary>
        /// Returns false when no window exists.
        /// </summary>
        public bool Activate()
        {
            return ((DispatcherObject)Window)?.Dispatcher?.Invoke(() => Window.Activate()) ?? false;
        }
        public void Close()
        {
            Close(true);
        }
        /// <summary>
        /// With waitForOpenWindow true this blocks until an existing, not yet closed window has
        /// loaded; the result is true in both branches once it returns.
        /// </summary>
        public bool Close(bool waitForOpenWindow)
        {
            TraceSource.Enter();
            bool ret;

            try
            {
                // Waiting first means Close acts on a window that has finished loading; a window
                // that is already closed, or was never created, skips the wait.
                if (waitForOpenWindow && Window != null && !IsClosed)
                    ret = WaitForOpenWindow();
                else
                    ret = true;

                // The window is copied to a local, so the dispatcher lambda acts on this instance
                // even if Window is replaced in the meantime.
                var window = Window;
                if (window != null)
                {
                    // OnClose runs on the window's thread just before Close, while the window is
                    // still open.
                    window.Dispatcher.Invoke(() =>
                    {
                        TraceSource.Enter("Close_DispatcherInvoke");
                        try
                        {
                            OnClose(window);
                            window.Close();
                        }
                        finally
                        {
                            TraceSource.Exit("Close_DispatcherInvoke");
                        }
                    });
                }
                else
                {
                    TraceSource.TraceInformation("No instance set!");
                }

                return ret;
            }
            finally
            {
                TraceSource.Exit();
            }
        }

        public virtual object[] GetSaveWindowStatesFileNameAttribute()
        {
            return new object[] { Title };
        }

        /// <summary>
        /// Returns false without a live window; otherwise it restores the window from minimized or
        /// maximized and activates it on its own thread.
        /// </summary>
        public bool Restore()
        {
            if (Window == null || IsClosed)
            {
                return false;
            }

            Window.Dispatcher.Invoke(() =>
            {
                SystemCommands.RestoreWindow(Window);
                Window.Activate();
            });

            return true;
        }

        /// <summary>
        /// True means an existing window was restored; false means a new one was shown.
        /// </summary>
        public virtual bool RestoreOrShow()
        {
            if (Restore())
            {
                return true;
            }
            else
            {
                Show();
                return false;
            }
        }

        public void Show()
        {
            Show(null);
        }
        public void Show(OnShowClosedCallback onClosed)
        {
            TraceSource.Enter();
            try
            {
                if (!AllowShow)
                    throw new NotSupportedException();

                // Reset so that a signal left from an earlier window cannot release
                // WaitForOpenWindow before the new window loads.
                _WaitForOpenWindowHandle.Reset();

                ExecuteInDispatcher(() =>
                {
                    CreateInstance(false);

                    // Subscribed after CreateInstance's own Closed handler, so OnClosed, the
                    // Closed event and IsClosed = true all happen before onClosed receives the
                    // value from GetShowResult.
                    if (onClosed != null)
                    {
                        ((Window)Window).Closed += (object s, EventArgs e) =>
                        {
                            T wnd = (T)s;
                            bool result = GetShowResult(wnd);

                            onClosed(result, this);
                        };
                    }

                    Window.Show();
                });
            }
            finally
            {
                TraceSource.Exit();
            }
        }
        public bool? ShowDialog()
        {
            TraceSource.Enter();

            try
            {
                if (!AllowShowDialog)
                    throw new NotSupportedException();

                _WaitForOpenWindowHandle.Reset();

                return ExecuteInDispatcher(() =>
                {
                    CreateInstance(true);

                    // Window.ShowDialog blocks until the window closes, so this returns the dialog
                    // result only after the window is gone.
                    return Window.ShowDialog();
                });
            }
            finally
            {
                TraceSource.Exit();
            }
        }

        public bool WaitForOpenWindow()
        {
            // Waits without a timeout, so it returns true only once the event is signaled and
            // keeps blocking while no window has loaded.
            return _WaitForOpenWindowHandle.WaitOne();
        }

        #endregion

        #region Private methods

        private void ExecuteInDispatcher(Action callback)
        {
            ExecuteInDispatcher<object>(() =>
            {
                callback();
                return null;
            });
        }
        private R ExecuteInDispatcher<R>(Func<R> callback)
        {
            TraceSource.Enter();
            R ret = default(R);

            try
            {
                // WPF windows need an STA thread, so a non-STA caller hands the callback to
                // ExecuteInSTAThread and blocks on its Result.
                if (RequiersNewThread())
                {
                    ret = callback.ExecuteInSTAThread().Result;
                }
                else
                {
                    ret = callback();
                }

                return ret;
            }
            finally
            {
                TraceSource.ExitReturn(ret);
            }
        }

        #endregion

        #region Private methods

        private bool RequiersNewThread()
        {
            TraceSource.Enter();
            // True for MTA and for an unknown apartment state.
            var ret = Thread.CurrentThread.GetApartmentState() != ApartmentState.STA;
            TraceSource.ExitReturn(ret);
            return ret;
        }

        #endregion

        #region Protected methods

        protected virtual void OnClose(T window) { }
        protected virtual void OnClosed(T window) { }

        #endregion
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract class DialogBaseTrace : DispatchableNotifyBase
    {
        /// <summary>
        /// Declared in a non-generic base, so every DialogBase&lt;T&gt; shares this one source
        /// named "Dialogs".
        /// </summary>
        public static TraceSource TraceSource { get; } = new TraceSource("Dialogs");

        /// <summary>
        /// Internal, so only this assembly can derive from it.
        /// </summary>
        internal DialogBaseTrace() { }
    }
}
