/*
 * Defines the group container used inside WindowControlStrip. It wraps each item that is not
 * already a WindowControlStripGroupItem in a new one and takes its look from its own default
 * style.
 */
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.Metro.Controls
{
    public class WindowControlStripGroup : HeaderedItemsControl
    {
        static WindowControlStripGroup()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowControlStripGroup), new FrameworkPropertyMetadata(typeof(WindowControlStripGroup)));
        }

        protected override DependencyObject GetContainerForItemOverride() => new WindowControlStripGroupItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is WindowControlStripGroupItem;
    }
}
