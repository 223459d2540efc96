// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.IconPacks
{
    /// <summary>The icons the repo uses.</summary>
    public enum PackIconFontAwesomeKind
    {
        FileExportSolid
    }

    /// <summary>Draws the icon named by Kind in the Foreground colour (shapes in Themes/Generic.xaml).</summary>
    public class PackIconFontAwesome : Control
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(PackIconFontAwesomeKind), typeof(PackIconFontAwesome));

        static PackIconFontAwesome()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PackIconFontAwesome), new FrameworkPropertyMetadata(typeof(PackIconFontAwesome)));
        }

        public PackIconFontAwesomeKind Kind
        {
            get { return (PackIconFontAwesomeKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }
    }
}
