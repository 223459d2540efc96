/*
 * Builds and runs a message box window: the constructor fills in text and icon, picks the button
 * set from the `button` argument, and `AddButtons` creates one button per answer. Each button's
 * click stores its answer in `Result` and sets `DialogResult`, which closes the modal window. The
 * caller reads `Result` after the window closes.
 */
using de.BrileTia.UI.Dialogs;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace de.BrileTia.Metro.Dialogs
{
    /// <summary>
    /// The window of <see cref="MetroMessageBox"/>: message, icon and one button per answer. Closing
    /// it without a button answers with the last button's result.
    /// </summary>
    internal partial class MetroMessageBoxWindow : StandaloneMetroWindow
    {
        internal MetroMessageBoxWindow(object message, string caption, object button, MessageBoxImage? icon, WindowStartupLocation startup, bool saveWindowStates, bool topmost = false,
            string okLabel = null, string cancelLabel = null, string yesLabel = null, string noLabel = null, IList<KeyAction> keyActions = null, Window owner = null)
            : base(StringResourceLoader.Instance, new DialogSettings(caption, topmost, saveWindowStates, startup, keyActions, new object[] { button }, owner))
        {
            InitializeComponent();
            messageText.Text = message?.ToString();
            iconImage.Source = GetIcon(icon);
            if (iconImage.Source == null)
                iconImage.Visibility = Visibility.Collapsed;

            // Each answer pairs its result with its label; a null label falls back to the
            // library's localized text.
            var ok = (MessageBoxResult.OK, okLabel ?? MetroStringReporter.TryFindResourceString(MetroString.Ok));
            var cancel = (MessageBoxResult.Cancel, cancelLabel ?? MetroStringReporter.TryFindResourceString(MetroString.Cancel));
            var yes = (MessageBoxResult.Yes, yesLabel ?? MetroStringReporter.TryFindResourceString(MetroString.Yes));
            var no = (MessageBoxResult.No, noLabel ?? MetroStringReporter.TryFindResourceString(MetroString.No));
            // `button` is an object, so it can hold either enum type. Any other value, including
            // null or `MessageBoxButton.OK`, gets a single OK button.
            switch (button)
            {
                case MessageBoxButton.OKCancel: AddButtons(ok, cancel); break;
                case MessageBoxButton.YesNo: AddButtons(yes, no); break;
                case MessageBoxButton.YesNoCancel: AddButtons(yes, no, cancel); break;
                case MetroMessageBoxButton.Cancel: AddButtons(cancel); break;
                default: AddButtons(ok); break;
            }
        }

        void AddButtons(params (MessageBoxResult Result, string Label)[] buttons)
        {
            foreach (var button in buttons)
            {
                // Only the first button added becomes the default (Enter) button, because the
                // panel is still empty at that point.
                var b = new Button() { Content = button.Label, MinWidth = 75, Margin = new Thickness(5, 0, 0, 0), IsDefault = buttonPanel.Children.Count == 0 };
                b.Click += (s, e) =>
                {
                    Result = button.Result;
                    DialogResult = true;
                };
                buttonPanel.Children.Add(b);
            }
            // Presets the answer for closing the window without a button, for example Cancel for
            // OK/Cancel and No for Yes/No.
            Result = buttons[buttons.Length - 1].Result;
        }

        public MessageBoxResult Result { get; private set; }

        static BitmapSource GetIcon(MessageBoxImage? icon)
        {
            Icon sysIcon;
            switch (icon)
            {
                case MessageBoxImage.Error: sysIcon = SystemIcons.Error; break;
                case MessageBoxImage.Question: sysIcon = SystemIcons.Question; break;
                case MessageBoxImage.Warning: sysIcon = SystemIcons.Warning; break;
                case MessageBoxImage.Information: sysIcon = SystemIcons.Information; break;
                // `None`, or a null icon, gives no picture, and the constructor then collapses the
                // image.
                default: return null;
            }
            return Imaging.CreateBitmapSourceFromHIcon(sysIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
