// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System.Windows;
using System.Windows.Markup;

// Default styles of the templated controls live in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
// The XAML namespace the repo's windows use for mah:MetroWindow, mah:Flyout, mah:NumericUpDown...
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
