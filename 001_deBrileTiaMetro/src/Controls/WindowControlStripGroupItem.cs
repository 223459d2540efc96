/*
 * Defines the item container inside a WindowControlStripGroup, a content control whose appearance
 * comes entirely from its default style.
 */
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.Metro.Controls
{
    public class WindowControlStripGroupItem : ContentControl
    {
        static WindowControlStripGroupItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowControlStripGroupItem), new FrameworkPropertyMetadata(typeof(WindowControlStripGroupItem)));
        }
    }
}
