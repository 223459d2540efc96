/*
 * Adds three opt-in behaviours to a ListView through boolean attached properties: scrolling the
 * selected item into view, and submitting the containing window on a double-click or on releasing
 * Enter. Each change callback unsubscribes its handler before optionally subscribing it again, so
 * toggling a flag repeatedly never leaves a handler attached twice. Both submit handlers share the
 * same guards. They act only when an item is selected and the list sits inside a Window, then mark
 * the event handled and pass true to SetDialogResultOrClose.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace de.BrileTia.UI
{
    public static class ListViewHelper
    {
        /// <summary>
        /// All three properties default to false, so no handler is wired until a property is set to
        /// true. On element types other than ListView the callbacks return without doing anything.
        /// </summary>
        public static readonly DependencyProperty ScrollItemIntoViewAfterSelectedProperty = DependencyProperty.RegisterAttached("ScrollItemIntoViewAfterSelected", typeof(bool), typeof(ListViewHelper), new PropertyMetadata(false, ScrollItemIntoViewAfterSelectedPropertyChanged));
        public static readonly DependencyProperty SubmitWindowOnDoubleClickProperty = DependencyProperty.RegisterAttached("SubmitWindowOnDoubleClick", typeof(bool), typeof(ListViewHelper), new PropertyMetadata(false, SubmitWindowOnDoubleClick_Changed));
        public static readonly DependencyProperty SubmitWindowOnEnterPressedProperty = DependencyProperty.RegisterAttached("SubmitWindowOnEnterPressed", typeof(bool), typeof(ListViewHelper), new PropertyMetadata(false, SubmitWindowOnEnterPressed_Changed));

        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        public static bool GetScrollItemIntoViewAfterSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollItemIntoViewAfterSelectedProperty);
        }
        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        public static bool GetSubmitWindowOnDoubleClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubmitWindowOnDoubleClickProperty);
        }
        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        public static bool GetSubmitWindowOnEnterPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubmitWindowOnEnterPressedProperty);
        }
        public static void SetScrollItemIntoViewAfterSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollItemIntoViewAfterSelectedProperty, value);
        }
        public static void SetSubmitWindowOnDoubleClick(DependencyObject obj, bool value)
        {
            obj.SetValue(SubmitWindowOnDoubleClickProperty, value);
        }
        public static void SetSubmitWindowOnEnterPressed(DependencyObject obj, bool value)
        {
            obj.SetValue(SubmitWindowOnEnterPressedProperty, value);
        }

        /// <summary>
        /// This runs after every selection change. Clearing the selection leaves SelectedItem null,
        /// and that case is skipped rather than scrolled to.
        /// </summary>
        private static void ScrollItemIntoViewAfterSelectedProperty_ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView == null)
                return;
            if (listView.SelectedItem != null)
                listView.ScrollIntoView(listView.SelectedItem);
        }
        private static void ScrollItemIntoViewAfterSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListView listView = d as ListView;
            if (listView == null)
                return;
            // Removing first is harmless when nothing was subscribed, and it keeps at most one
            // subscription per ListView.
            listView.SelectionChanged -= ScrollItemIntoViewAfterSelectedProperty_ListView_SelectionChanged;
            // The nullable cast is compared with true, so only an explicit true subscribes and
            // false leaves the handler off.
            if ((bool?)e.NewValue == true)
                listView.SelectionChanged += ScrollItemIntoViewAfterSelectedProperty_ListView_SelectionChanged;
        }
        private static void SubmitWindowOnDoubleClick_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListView listView = d as ListView;
            if (listView == null)
                return;
            listView.MouseDoubleClick -= SubmitWindowOnDoubleClick_MouseDoubleClick;
            if ((bool)e.NewValue)
                listView.MouseDoubleClick += SubmitWindowOnDoubleClick_MouseDoubleClick;
        }
        /// <summary>
        /// A double-click anywhere on the ListView, even on empty space below the rows, submits as
        /// long as some item is already selected.
        /// </summary>
        private static void SubmitWindowOnDoubleClick_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView == null)
                return;
            if (listView.SelectedItem == null)
                return;
            Window window = Window.GetWindow(listView);
            if (window == null)
                return;
            e.Handled = true;
            window.SetDialogResultOrClose(true);
        }
        private static void SubmitWindowOnEnterPressed_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListView listView = d as ListView;
            if (listView == null)
                return;
            listView.KeyUp -= SubmitWindowOnEnterPressed_KeyUp;
            if ((bool)e.NewValue)
                listView.KeyUp += SubmitWindowOnEnterPressed_KeyUp;
        }
        /// <summary>
        /// This listens on KeyUp rather than KeyDown, so the window is submitted when Enter is
        /// released. Key.Return and Key.Enter are the same enum value.
        /// </summary>
        private static void SubmitWindowOnEnterPressed_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            ListView listView = sender as ListView;
            if (listView == null)
                return;
            if (listView.SelectedItem == null)
                return;
            Window window = Window.GetWindow(listView);
            if (window == null)
                return;
            // Handled is set before the window is submitted, so handlers that skip handled events
            // do not also react to this Enter.
            e.Handled = true;
            window.SetDialogResultOrClose(true);
        }

    }
}
