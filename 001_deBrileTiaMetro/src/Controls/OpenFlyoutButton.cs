/*
 * A Button subclass that carries three settings for opening a flyout: the direction it opens in, a
 * second background brush and whether that brush is shown. It adds no behaviour of its own beyond
 * Button; the properties are only stored for its style, which WPF finds through the key set in the
 * static constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;

namespace de.BrileTia.Metro.Controls
{
    /// <summary>
    /// Öffnet sein zugewiesenes <see cref="Flyout"/>. Die Klasse muss von <see cref="Button"/> erben da ansonsten kein Werkzeugtipp im ItemsControl angezeigt werden kann.
    /// </summary>
    public class OpenFlyoutButton : Button
    {
        /// <summary>
        /// Identifizert die <see cref="ButtonDirectionProperty"/> Eigenschaft.
        /// </summary>
        public static readonly DependencyProperty ButtonDirectionProperty =
            DependencyProperty.Register("ButtonDirection", typeof(Position), typeof(OpenFlyoutButton));

        /// <summary>
        /// Identifizert die <see cref="SecondaryBackgroundProperty"/> Eigenschaft.
        /// </summary>
        public static readonly DependencyProperty SecondaryBackgroundProperty =
            DependencyProperty.Register("SecondaryBackground", typeof(Brush), typeof(OpenFlyoutButton));

        /// <summary>
        /// Identifizert die <see cref="ShowSecondaryBackgroundProperty"/> Eigenschaft.
        /// </summary>
        public static readonly DependencyProperty ShowSecondaryBackgroundProperty =
            DependencyProperty.Register("ShowSecondaryBackground", typeof(bool), typeof(OpenFlyoutButton),
            new PropertyMetadata(false));

        /// <summary>
        /// Gibt die Richtung an in die sich das <see cref="Flyout"/> öffnet.
        /// </summary>
        public Position ButtonDirection
        {
            // The registration has no default, so an unset direction is the enum's zero value.
            get { return (Position)GetValue(ButtonDirectionProperty); }
            set { SetValue(ButtonDirectionProperty, value); }
        }

        /// <summary>
        /// Hintergrundfarbe für das <see cref="Flyout"/>. Diese Eigenschaft wird nur ausgewertet, wenn die Eigenschaft <see cref="ShowSecondaryBackground"/> auf "wahr" gesetzt wurde.
        /// </summary>
        public Brush SecondaryBackground
        {
            // Read with as, so an unset brush returns null instead of throwing on a cast.
            get { return GetValue(SecondaryBackgroundProperty) as Brush; }
            set { SetValue(SecondaryBackgroundProperty, value); }
        }

        /// <summary>
        /// Gibt an ob die Hintergrundfarbe für das <see cref="Flyout"/> sichtbar sein soll.
        /// </summary>
        public bool ShowSecondaryBackground
        {
            // Defaults to false, so SecondaryBackground has no effect until this is turned on.
            get { return (bool)GetValue(ShowSecondaryBackgroundProperty); }
            set { SetValue(ShowSecondaryBackgroundProperty, value); }
        }

        static OpenFlyoutButton()
        {
            // Without this override the control would be drawn with the plain Button style and
            // ignore these properties.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OpenFlyoutButton), new FrameworkPropertyMetadata(typeof(OpenFlyoutButton)));
        }
    }
}
