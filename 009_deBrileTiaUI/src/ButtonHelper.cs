/*
 * Lets a button open its own ContextMenu on an ordinary left click, controlled by the attached
 * OpenContextMenuOnLeftClick flag, whose change handler wires or unwires the Click event.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace de.BrileTia.UI
{
    public static class ButtonHelper
    {
        public static readonly DependencyProperty OpenContextMenuOnLeftClickProperty = DependencyProperty.RegisterAttached(
            "OpenContextMenuOnLeftClick",
            typeof(bool),
            typeof(ButtonHelper),
            new PropertyMetadata(false, OpenContextMenuOnLeftClick_Changed));

        [Resources.LSCategoryDesignHelper]
        [System.Windows.AttachedPropertyBrowsableForType(typeof(ButtonBase))]
        public static bool GetOpenContextMenuOnLeftClick(ButtonBase obj)
        {
            return (bool)obj.GetValue(OpenContextMenuOnLeftClickProperty);
        }

        public static void SetOpenContextMenuOnLeftClick(ButtonBase obj, bool vlaue)
        {
            obj.SetValue(OpenContextMenuOnLeftClickProperty, vlaue);
        }

        /// <summary>
        /// Does nothing when the button has no ContextMenu assigned at click time.
        /// </summary>
        private static void OpenContextMenuOnLeftClick_ButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender is ButtonBase b && !(b.ContextMenu is null))
            {
                b.ContextMenu.IsOpen = true;
            }
        }

        private static void OpenContextMenuOnLeftClick_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting the property on anything other than a ButtonBase throws instead of being
            // ignored.
            if (!(d is ButtonBase b))
            {
                throw new InvalidOperationException($"Target Object '{d}' is not of type '{typeof(ButtonBase)}'!");
            }

            // Unsubscribing first keeps exactly one handler attached even if true is set
            // repeatedly, and leaves none when the value becomes false.
            b.Click -= OpenContextMenuOnLeftClick_ButtonClick;
            if ((bool)e.NewValue)
            {
                b.Click += OpenContextMenuOnLeftClick_ButtonClick;
            }
        }
    }
}
