namespace de.BrileTia.Metro.Controls
{
    using MahApps.Metro.Controls;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Erstellt einen Button welcher eine Flayout-Control posiztioniert öffnet. Dabei kann
    /// angegeben werden an welcher Seite dies geschehen soll!
    /// </summary>
    public class OpenFlyoutButton : Button
    {
        #region Public Fields

        /// <summary>
        /// Die Stelle an der das Flyout-Control geöffnet wird!
        /// </summary>
        public static readonly DependencyProperty ButtonDirectionProperty;
        /// <summary>
        /// Über diese Property wird der Hintergrund des Buttons gesetzt wenn die <see cref="ShowSecondaryBackgroundProperty"/> auf True gesetzt ist!
        /// </summary>
        public static readonly DependencyProperty SecondaryBackgroundProperty;

        /// <summary>
        /// Die Property wird verwendet um beim Hinzufügen eines secondaryBrushes den Background nicht zu verdecken sondern im Hover Modus nur anzusteuern!
        /// </summary>
        public static readonly DependencyProperty ShowSecondaryBackgroundProperty;

        #endregion Public Fields

        #region Static Constructors

        static OpenFlyoutButton()
        {
            // No default value is given, so ButtonDirection starts as the first member of the
            // Position enum.
            ButtonDirectionProperty = DependencyProperty.Register(
                "ButtonDirection",
                typeof(Position),
                typeof(OpenFlyoutButton));
            // SecondaryBackground has no default and stays null until set; the getter returns null
            // as well for a value that is not a Brush.
            SecondaryBackgroundProperty = DependencyProperty.Register(
                "SecondaryBackground",
                typeof(Brush),
                typeof(OpenFlyoutButton));
            // ShowSecondaryBackground is false by default, so the normal Background stays in use
            // unless the style is asked for the secondary brush.
            ShowSecondaryBackgroundProperty = DependencyProperty.Register(
                "ShowSecondaryBackground",
                typeof(bool),
                typeof(OpenFlyoutButton), new PropertyMetadata(false));
            // Looks up the default style keyed by this type, so the button's template and flyout
            // behaviour come from that style, not from the base Button.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(OpenFlyoutButton),
                new FrameworkPropertyMetadata(typeof(OpenFlyoutButton)));
        }

        #endregion Static Constructors

        #region Public Properties

        /// <summary>
        /// Die Stelle an der das Control geöffnet wird!
        /// </summary>
        public Position ButtonDirection
        {
            get
            {
                return (Position)GetValue(ButtonDirectionProperty);
            }
            set
            {
                SetValue(ButtonDirectionProperty, value);
            }
        }

        /// <summary>
        /// Über diese Property wird der Hintergrund des Buttons gesetzt wenn die <see cref="ShowSecondaryBackgroundProperty"/> auf True gesetzt ist!
        /// </summary>
        public Brush SecondaryBackground
        {
            get
            {
                return GetValue(SecondaryBackgroundProperty) as Brush;
            }
            set
            {
                SetValue(SecondaryBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Die Property wird verwendet um beim Hinzufügen eines secondaryBrushes den Background nicht zu verdecken sondern im Hover Modus nur anzusteuern!
        /// </summary>
        public bool ShowSecondaryBackground
        {
            get
            {
                return (bool)GetValue(ShowSecondaryBackgroundProperty);
            }
            set
            {
                SetValue(ShowSecondaryBackgroundProperty, value);
            }
        }

        #endregion Public Properties
    }
}
