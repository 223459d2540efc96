using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace de.BrileTia.UI.Controls
{
    /// <summary>
    /// A PasswordBox with default design
    /// </summary>
    [TemplatePart(Name = "PART_MouseOverButton", Type = typeof(Button))]
    public class PasswordViewBox : Control {
        /// <summary>
        /// The password is visible property backing
        /// </summary>
        public static readonly DependencyProperty PasswordIsVisibleProperty = DependencyProperty.Register(nameof(PasswordIsVisible), typeof(bool), typeof(PasswordViewBox), new PropertyMetadata(false));

        /// <summary>
        /// The password property backing
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register(nameof(Password), typeof(string), typeof(PasswordViewBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The placeholder character backing.
        /// </summary>
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register(nameof(Placeholder), typeof(char), typeof(PasswordViewBox), new PropertyMetadata('•'));

        /// <summary>
        /// Determinse to show the togl button.
        /// </summary>
        public static readonly DependencyProperty ShowTogglButtonProperty = DependencyProperty.Register(nameof(ShowTogglButton), typeof(bool), typeof(PasswordViewBox), new PropertyMetadata(true));

        /// <summary>
        /// Show text in button.
        /// </summary>
        public static readonly DependencyProperty TogglButtonContentProperty = DependencyProperty.Register(nameof(TogglButtonContent), typeof(object), typeof(PasswordViewBox), new PropertyMetadata("Anzeigen"));

        /// <summary>
        /// Padding of toggl button.
        /// </summary>
        public static readonly DependencyProperty TogglButtonPaddingProperty = DependencyProperty.Register(nameof(TogglButtonPadding), typeof(Thickness), typeof(PasswordViewBox), new PropertyMetadata(new Thickness(5, 0, 5, 0)));

        /// <summary>
        /// This is null until a template is applied; ToggleButton exposes it.
        /// </summary>
        private Button PART_MouseOverButton;

        /// <summary>
        /// Constructor
        /// </summary>
        static PasswordViewBox() {
            // The default style key makes the control use the theme template, which must contain a
            // Button named PART_MouseOverButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PasswordViewBox), new FrameworkPropertyMetadata(typeof(PasswordViewBox)));
        }

        /// <summary>
        /// Password property.
        /// </summary>
        public string Password {
            get {
                return (string)GetValue(PasswordProperty);
            }

            set {
                SetValue(PasswordProperty, value);
            }
        }

        /// <summary>
        /// Passoward is visible property.
        /// </summary>
        public bool PasswordIsVisible {
            get {
                return (bool)GetValue(PasswordIsVisibleProperty);
            }

            set {
                SetValue(PasswordIsVisibleProperty, value);
            }
        }

        /// <summary>
        /// Placeholder character
        /// </summary>
        public char Placeholder {
            get {
                return (char)GetValue(PlaceholderProperty);
            }
            set {
                SetValue(PlaceholderProperty, value);
            }
        }

        /// <summary>
        /// Determinse to show the togl button.
        /// </summary>
        public bool ShowTogglButton {
            get {
                return (bool)GetValue(ShowTogglButtonProperty);
            }
            set {
                SetValue(ShowTogglButtonProperty, value);
            }
        }

        /// <summary>
        /// Show text in button.
        /// </summary>
        public object TogglButtonContent {
            get {
                return GetValue(TogglButtonContentProperty);
            }
            set {
                SetValue(TogglButtonContentProperty, value);
            }
        }

        /// <summary>
        /// Padding of toggl button.
        /// </summary>
        public object TogglButtonPadding {
            get {
                return GetValue(TogglButtonPaddingProperty);
            }
            set {
                SetValue(TogglButtonPaddingProperty, value);
            }
        }

        /// <summary>
        /// Gets the toggle button.
        /// </summary>
        public Button ToggleButton {
            get {
                return PART_MouseOverButton;
            }
        }

        /// <summary>
        /// Called when [apply template].
        /// </summary>
        public override void OnApplyTemplate() {
            // A template without a Button of this name leaves this null, and the next line then
            // throws a NullReferenceException.
            PART_MouseOverButton = GetTemplateChild("PART_MouseOverButton") as Button;

            // The same handler serves both press and release, so the password stays visible only
            // while the button is held down.
            PART_MouseOverButton.PreviewMouseLeftButtonDown += PART_MouseOverButton_MouseDownUp;
            PART_MouseOverButton.PreviewMouseLeftButtonUp += PART_MouseOverButton_MouseDownUp;
            // Leaving the button while it is held hides the password again, since a release
            // outside the button never reaches these handlers.
            PART_MouseOverButton.MouseLeave += PART_MouseOverButton_MouseLeave;
        }

        private void PART_MouseOverButton_MouseDownUp(object sender, MouseButtonEventArgs e) {
            // ButtonState is Pressed on the down event and Released on the up event.
            PasswordIsVisible = e.ButtonState == MouseButtonState.Pressed;
            e.Handled = true; // Important because parent control(s) can listen to MouseButtonEvent
        }

        private void PART_MouseOverButton_MouseLeave(object sender, MouseEventArgs e) {
            // Leaving the button also hides the password.
            PasswordIsVisible = false;
        }
    }
}
