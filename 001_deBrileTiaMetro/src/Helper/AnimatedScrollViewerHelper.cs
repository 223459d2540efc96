/*
 * Defines an attached bool, UseFloatingScrollBar, that defaults to true and inherits down the
 * tree, with the usual static Get and Set accessors.
 */
using System.Windows;

namespace de.BrileTia.Metro.Helper
{
    public static class AnimatedScrollViewerHelper
    {
        /// <summary>
        /// The Inherits flag means a value set on a container reaches every descendant that has no
        /// value of its own.
        /// </summary>
        public static readonly DependencyProperty UseFloatingScrollBarProperty =
            DependencyProperty.RegisterAttached("UseFloatingScrollBar", typeof(bool), typeof(AnimatedScrollViewerHelper), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// These attributes only group and filter the property in a designer's property grid.
        /// </summary>
        [System.ComponentModel.Category("BrileTia Metro")]
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static bool GetUseFloatingScrollBar(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseFloatingScrollBarProperty);
        }

        public static void SetUseFloatingScrollBar(DependencyObject obj, bool value)
        {
            obj.SetValue(UseFloatingScrollBarProperty, value);
        }
    }
}
