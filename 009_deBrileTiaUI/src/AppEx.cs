/*
 * Extends the WPF application object with resource-based string lookup, cross-thread command
 * delivery to windows and tracking of the active window. Static helpers reach the running instance
 * through CurrentAppEx. When IsInDesignMode reports design mode, CurrentAppEx returns null, so
 * lookups there yield null instead of throwing. The constructor registers
 * InternalOnWindowAddedCallback, which hooks each added window's activation and closing events to
 * keep ActiveWindow current and then calls OnWindowAdded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace de.BrileTia.UI
{
    public class AppEx : Application, de.BrileTia.UI.Resources.IFindString
    {

        public static AppEx CurrentAppEx
        {
            get
            {
                if (Application.Current is AppEx current)
                {
                    return current;
                }
                if (new DependencyObject().IsInDesignMode())
                {
                    return default(AppEx);
                }
                throw new InvalidOperationException(string.Format("{0}.{1} is not of Type {2}", nameof(Application), nameof(Current), typeof(AppEx)));
            }
        }

        public Window ActiveWindow { get; private set; }

        public bool ThrowOnFindStringNotFound { get; set; }

        public AppEx() : base()
        {
            // Makes every FrameworkElement default to the current culture's language tag, so
            // bindings format numbers and dates by the user's culture rather than by WPF's en-US
            // default.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
            new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));


            ApplicationExtension.SetWindowAddedCallback(this, InternalOnWindowAddedCallback);

        }

        public static string AppFindString(string key)
        {
            return AppEx.CurrentAppEx?.FindString(key);
        }
        public static string AppFindString(string key, params object[] param)
        {
            return AppEx.CurrentAppEx?.FindString(key, param);
        }


        /// <summary>
        /// Looks the key up with TryFindResource. For a missing key it throws KeyNotFoundException
        /// when ThrowOnFindStringNotFound is set; otherwise it logs a trace warning and returns the
        /// key itself, so the missing entry shows up as its key text.
        /// </summary>
        public string FindString(string key)
        {
            object findStringNotFound = TryFindResource(key);
            if (findStringNotFound == null)
            {
                string text = "Resource '" + key + "' not found!";
                if (ThrowOnFindStringNotFound)
                {
                    throw new KeyNotFoundException(text);
                }
                Trace.TraceWarning(text);
                return key;
            }
            return findStringNotFound.ToString();
        }

        /// <summary>
        /// Formats the looked-up text with string.Format, e.g. resource "{0} files" with param 3
        /// gives "3 files". A format failure is rethrown as FormatException carrying the template
        /// text.
        /// </summary>
        public string FindString(string key, params object[] param)
        {
            string text = this.FindString(key);
            try
            {
                return string.Format(text, param);
            }
            catch (Exception ex)
            {
                throw new FormatException("Can not format '" + text + "'! " + ex.Message, ex);
            }
        }

        public virtual bool SendCommandToWindow<TTargetWindow, TParam>(TParam param)
            where TTargetWindow : Window, IWindowCommandReceiver<TParam>
        {
            // Calls from other threads are re-run synchronously on the application's dispatcher,
            // because windows may only be touched on that thread.
            if (!Dispatcher.CheckAccess())
            {
                return this.Dispatcher.Invoke(delegate { return this.SendCommandToWindow<TTargetWindow, TParam>(param); });
            }

            TTargetWindow targetWindow = default(TTargetWindow);
            foreach (Window window in Current.Windows)
            {
                if (window is TTargetWindow targetWin)
                {
                    targetWindow = targetWin;
                    break;
                }
            }

            // No open window of the requested type exists, so the overridable hook creates and
            // shows one before the command is handled.
            if (targetWindow == null)
            {
                targetWindow = OnSendCommandToWindowOpenNewWindow<TTargetWindow, TParam>();
            }

            var targetTarget = targetWindow as IWindowCommandReceiver<TParam>;
            if (targetTarget != null)
            {
                var result = targetTarget.Handle(param);
                targetWindow.Activate();
                return result;
            }

            return false;

        }

        protected virtual TTargetWindow OnSendCommandToWindowOpenNewWindow<TTargetWindow, TParam>()
            where TTargetWindow : Window, IWindowCommandReceiver<TParam>
        {
            var window = Activator.CreateInstance(typeof(TTargetWindow));
            TTargetWindow targetWindow = (TTargetWindow)window;
            targetWindow.Show();
            return targetWindow;
        }

        protected virtual void OnWindowAdded(Window wind)
        {

        }

        private void InternalOnWindowAddedCallback(int index, object obj)
        {
            if (obj is Window win)
            {
                win.Activated += (s, e) =>
                {
                    ActiveWindow = (Window)s;
                };
                win.Deactivated += UnsetActiveWindowEventHandler;
                win.Closing += UnsetActiveWindowEventHandler;
                OnWindowAdded(win);
            }
        }

        private void UnsetActiveWindowEventHandler(object sender, EventArgs e)
        {
            // Clears only when the sender is still the tracked window, so a late Deactivated or
            // Closing from another window cannot wipe a newer activation.
            if (sender == this.ActiveWindow)
            {
                this.ActiveWindow = null;
            }
        }
    }
}
