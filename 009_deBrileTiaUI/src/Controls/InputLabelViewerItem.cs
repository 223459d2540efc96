/*
 * Container that wraps each InputLabelViewer item; it only overrides the default style key, so its
 * theme style supplies the look.
 */
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI.Controls
{
    public class InputLabelViewerItem : ContentControl
    {
        #region Ctr

        static InputLabelViewerItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InputLabelViewerItem),
                new FrameworkPropertyMetadata(typeof(InputLabelViewerItem)));
        }

        #endregion
    }
}
