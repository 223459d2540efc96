// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>A content control whose side pane is open or closed (IsPaneOpen); the stand-in shows only its content.</summary>
    public class HamburgerMenu : ContentControl
    {
        public static readonly DependencyProperty IsPaneOpenProperty =
            DependencyProperty.Register("IsPaneOpen", typeof(bool), typeof(HamburgerMenu),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsPaneOpen
        {
            get { return (bool)GetValue(IsPaneOpenProperty); }
            set { SetValue(IsPaneOpenProperty, value); }
        }
    }
}
