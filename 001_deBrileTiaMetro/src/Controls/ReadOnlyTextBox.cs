/*
 * A TextBox subclass that adds one flag, CopyTextButton (default false), and registers its own
 * default style; the class sets no read-only state itself, so that and the copy button come from
 * the style.
 */
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.Metro.Controls
{
    /// <summary>
    /// Read-only text box that can be used to select and view read-only strings.
    /// </summary>
    public class ReadOnlyTextBox : TextBox
    {
        /// <summary>
        /// Identifiziert die Eigenschaft <see cref="CopyTextButtonProperty"/>.
        /// </summary>
        public static readonly DependencyProperty CopyTextButtonProperty =
            DependencyProperty.Register("CopyTextButton", typeof(bool), typeof(ReadOnlyTextBox), new PropertyMetadata(false));

        /// <summary>
        /// Determines whether the button to copy the text should be visible.
        /// </summary>
        public bool CopyTextButton
        {
            get { return (bool)GetValue(CopyTextButtonProperty); }
            set { SetValue(CopyTextButtonProperty, value); }
        }

        static ReadOnlyTextBox()
        {
            // Without this override the control would take the plain TextBox style and ignore
            // CopyTextButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ReadOnlyTextBox), new FrameworkPropertyMetadata(typeof(ReadOnlyTextBox)));
        }
    }
}
