/*
 * Adds a message and a progress-ring padding to an overlay base class, and derives a read-only
 * HasMessage flag from the message. Setting Message runs a callback that writes HasMessage through
 * a private key, so the style can show the text area only when there is something to show.
 */
using System.Windows;
using de.BrileTia.UI.Controls;

namespace de.BrileTia.Metro.Controls
{
    /// <summary>
    /// Represents a control that abstracts a view and displays a information that something loads.
    /// </summary>
    public class LoadingControl : OverlayControlBase
    {
        /// <summary>
        /// Identifies the HasMessage dependency property.
        /// </summary>
        public static readonly DependencyProperty HasMessageProperty;

        /// <summary>
        /// Identifies the Message dependency property.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(LoadingControl),
            new PropertyMetadata(null, MessageChangedCallback));

        /// <summary>
        /// Identifies the ProgressRingPadding dependency property.
        /// </summary>
        public static readonly DependencyProperty ProgressRingPaddingProperty =
            DependencyProperty.Register("ProgressRingPadding", typeof(Thickness), typeof(LoadingControl),
            new PropertyMetadata(new Thickness(2d)));

        /// <summary>
        /// Read-only registration; only this class, through the private key, can change HasMessage.
        /// </summary>
        private static readonly DependencyPropertyKey HasMessagePropertyKey =
            DependencyProperty.RegisterReadOnly("HasMessage", typeof(bool), typeof(LoadingControl),
            new PropertyMetadata(false));

        /// <summary>
        /// Gets the value of the HasMessage dependency property.
        /// </summary>
        /// <returns>
        /// HasMessage is true if the value of the Message property is not empty.
        /// </returns>
        public bool HasMessage
        {
            get { return (bool)GetValue(HasMessageProperty); }
        }

        /// <summary>
        /// Message that should be shown to the user.
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the padding of the <see cref="ProgressRing"/>.
        /// </summary>
        public Thickness ProgressRingPadding
        {
            get { return (Thickness)GetValue(ProgressRingPaddingProperty); }
            set { SetValue(ProgressRingPaddingProperty, value); }
        }

        static LoadingControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoadingControl), new FrameworkPropertyMetadata(typeof(LoadingControl)));
            // Static field initializers have already registered the key, so its public identifier
            // can be copied here.
            HasMessageProperty = HasMessagePropertyKey.DependencyProperty;
        }

        /// <summary>
        /// Runs only on an actual change of Message, so the flag stays false until a message is
        /// set.
        /// </summary>
        private static void MessageChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var message = e.NewValue as string;
            // Whitespace counts as no message: "Loading" gives true, while null, "" or "   " give
            // false.
            bool hasMessage = message != null && !string.IsNullOrWhiteSpace(message);
            d.SetValue(HasMessagePropertyKey, hasMessage);
        }
    }
}
