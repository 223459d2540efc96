namespace de.BrileTia.Metro.Controls
{
    using MahApps.Metro.Controls;
    using de.BrileTia.Core;
    using de.BrileTia.Core.WPF.Controls;
    using System;
    using System.Windows;

    /// <summary>
    /// Erstellt eine an sich normale Kachen die allerdings sofort diealogfähig mit dem Attribut schon ist!
    /// Zudem kann festgestellt werden ob ein Fenster offen ist das den gleichen Inhalt hat und darüber auch
    /// andere Tiles informieren, und dann die anderen Button deaktiviert werden sollen.
    /// </summary>
    public class OpenWindowTile : Tile, IWindowOpener
    {
        #region Public Fields

        /// <summary>
        /// Die Abhängigkeitsigenschaft für das IsWindowOpen bzw. für den Get Wert
        /// </summary>
        public static readonly DependencyProperty IsWindowOpenProperty;

        /// <summary>
        /// Die Anzeigenart des Fensters
        /// </summary>
        public static readonly DependencyProperty ShowOptionsProperty;

        /// <summary>
        /// Die Property welche für den zu öffnenden Fenstertyp steht!
        /// </summary>
        public static readonly DependencyProperty WindowTypeProperty;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Private key: only this class and subclasses, through the protected setter, can change
        /// IsWindowOpen, while bindings can still read it.
        /// </summary>
        private static readonly DependencyPropertyKey IsWindowOpenPropertyKey;

        #endregion Private Fields

        /// <summary>
        /// Holds the single window for the OpenWindow option; it is null when no such window is
        /// open.
        /// </summary>
        private Window window;

        #region Static Constructors

        static OpenWindowTile()
        {
            // The default OpenWindow keeps at most one window per tile and brings it forward on a
            // second click.
            ShowOptionsProperty = DependencyProperty.Register(
               "ShowOptions",
               typeof(WindowShowOptions),
               typeof(OpenWindowTile),
               new PropertyMetadata(WindowShowOptions.OpenWindow));
            WindowTypeProperty = DependencyProperty.Register(
               "WindowType",
               typeof(Type),
               typeof(OpenWindowTile));
            IsWindowOpenPropertyKey = DependencyProperty.RegisterReadOnly(
                   "IsWindowOpen",
                   typeof(bool),
                   typeof(OpenWindowTile),
                   new FrameworkPropertyMetadata(false));
            IsWindowOpenProperty = IsWindowOpenPropertyKey.DependencyProperty;
        }

        #endregion Static Constructors

        #region Public Properties

        /// <summary>
        /// Gibt die Property an, damit eine realation zwischen coden und <see cref="XAML"/> enstehen kann.
        /// Diese Property wird auch als Readonly Provded sodass sie dann von dem jeweiligen Binder auch
        /// bearbeitet werden können! So muss auch nicht jeder der dieses Interface verwendet auch einen Zusätzlichen
        /// Property Provider erstellen.
        /// Schließlich soll die Property auch Changed Events besitzen!
        /// </summary>
        public bool IsWindowOpen
        {
            get
            {
                return (bool)GetValue(IsWindowOpenProperty);
            }
            protected set
            {
                SetValue(IsWindowOpenPropertyKey, value);
            }
        }

        /// <summary>
        /// Die Anzeigenart des Fensters
        /// </summary>
        public WindowShowOptions ShowOptions
        {
            get
            {
                return (WindowShowOptions)GetValue(ShowOptionsProperty);
            }
            set
            {
                SetValue(ShowOptionsProperty, value);
            }
        }

        /// <summary>
        /// Der Typ des zu öffnenden Fensters!
        /// </summary>
        public Type WindowType
        {
            get
            {
                return (Type)GetValue(WindowTypeProperty);
            }
            set
            {
                SetValue(WindowTypeProperty, value);
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Die von dem Datenprovider unterstützte Datentyp <see cref="T:Type"/>
        /// </summary>
        /// <returns></returns>
        public Type GetWindowType()
        {
            return WindowType;
        }

        bool IWindowOpener.IsWindowOpen()
        {
            return IsWindowOpen;
        }

        /// <summary>
        /// Öffnet das zu erstellend Fenster mit der entsprechenden Windows Suffiziennz
        /// </summary>
        public Window OpenWindow()
        {
            switch (ShowOptions)
            {
                case WindowShowOptions.OpenWindow:
                    // Without a window yet, a new one is made and tracked; the two events keep
                    // window and IsWindowOpen in step with its lifetime.
                    if (window == null)
                    {
                        window = WindowType.CreateInstance<Window>();
                        // IsWindowOpen becomes true only once the window has loaded, not already
                        // when Show is called.
                        window.Loaded += (s, e) =>
                        {
                            IsWindowOpen = true;
                        };
                        // Clearing the field on close lets the next click create a fresh window
                        // instead of touching a closed one.
                        window.Closed += (s, e) =>
                        {
                            window = null;
                            IsWindowOpen = false;
                        };
                        window.Show();
                    }
                    else
                    {
                        // Activate alone does not bring a minimised window back, so it is restored
                        // first.
                        if (window.WindowState == WindowState.Minimized)
                            SystemCommands.RestoreWindow(window);
                        window.Activate();
                    }
                    // Only this option returns the window; the other options fall through to
                    // return null.
                    return window;


                case WindowShowOptions.OpenForDialog:

                    // ShowDialog blocks until the dialog closes, and that window is neither
                    // tracked nor reflected in IsWindowOpen.
                    var dialogWindow = WindowType.CreateInstance<Window>();
                    dialogWindow.ShowDialog();

                    break;
                case WindowShowOptions.OpenNoRestriction:
                    // Each click opens a further untracked window, so several may be open at once.
                    var noRestrictWindow = WindowType.CreateInstance<Window>();
                    noRestrictWindow.Show();
                    break;
                // Reached only for a value cast outside the enum.
                default:
                    throw new ArgumentException("Invalid ShowOption");
            }
            return null;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Verwendet die Click Operation und öffnet dann ein Fenster!
        /// </summary>
        protected override void OnClick()
        {
            OpenWindow();
        }

        #endregion Protected Methods
    }
}
