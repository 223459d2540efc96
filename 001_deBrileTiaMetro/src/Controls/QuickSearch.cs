/*
 * A search control whose Text property drives a command: every change of Text, which binds two-way
 * by default, runs a static callback that hands the new text to SearchCommand. SelectCommand is
 * only stored here for the control's style; nothing in this class calls it. The look comes from
 * the default style registered in the static constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using de.BrileTia.Core;

namespace de.BrileTia.Metro.Controls
{
    /// <summary>
    /// Kontrolle für die Schnellsuche.
    /// </summary>
    public class QuickSearch : Control
    {
        /// <summary>
        /// Identifiziert die Eigenschaft <see cref="SearchCommandProperty"/>.
        /// </summary>
        public static readonly DependencyProperty SearchCommandProperty =
            DependencyProperty.Register("SearchCommand", typeof(ICommand), typeof(QuickSearch), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Identifiziert die Eigenschaft <see cref="SelectCommandProperty"/>.
        /// </summary>
        public static readonly DependencyProperty SelectCommandProperty =
            DependencyProperty.Register("SelectCommand", typeof(ICommand), typeof(QuickSearch), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Identifiziert die Eigenschaft <see cref="TextProperty"/>.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(QuickSearch), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, TextProperty_Changed));

        static QuickSearch()
        {
            // Points WPF at this type's own default style instead of the plain Control one, which
            // has no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(QuickSearch), new FrameworkPropertyMetadata(typeof(QuickSearch)));
        }

        /// <summary>
        /// Der Befehl der ausgeführt werden soll um den Suchtext zu setzen.
        /// </summary>
        public ICommand SearchCommand
        {
            // Null by default; while it is null, changes to Text run no command.
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        /// <summary>
        /// Der Befehl der ausgeführt wird wenn ein Treffer ausgewählt wird.
        /// </summary>
        public ICommand SelectCommand
        {
            // Null by default and only held for bindings; this class never runs it.
            get { return (ICommand)GetValue(SelectCommandProperty); }
            set { SetValue(SelectCommandProperty, value); }
        }

        /// <summary>
        /// Der zu durchsuchende Text.
        /// </summary>
        public string Text
        {
            // Registered with BindsTwoWayByDefault, so a binding on Text writes edits back to its
            // source without Mode=TwoWay.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        // Befehl ausführen sobald der Suchtext sich geändert hat
        private static void TextProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The pattern check both casts and guards, since the callback receives the object as a
            // plain DependencyObject.
            if (d is QuickSearch ctrl)
            {
                // Runs only when the value really changed: setting the same text twice calls the
                // command once, and clearing to null passes null as the parameter.
                ctrl.SearchCommand?.ExecuteIfEnabled(e.NewValue);
            }
        }
    }
}
