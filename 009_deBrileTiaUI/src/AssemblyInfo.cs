using System.Windows;
using System.Windows.Markup;
using de.BrileTia.Core.UI;

// The default styles of the templated controls are in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

[assembly: XmlnsPrefix(Xmlns.XmlNamespace, Xmlns.XmlPrefix)]
[assembly: XmlnsDefinition(Xmlns.XmlNamespace, "de.BrileTia.UI")]
[assembly: XmlnsDefinition(Xmlns.XmlNamespace, "de.BrileTia.UI.Controls")]
[assembly: XmlnsDefinition(Xmlns.XmlNamespace, "de.BrileTia.UI.Converter")]
[assembly: XmlnsDefinition(Xmlns.XmlNamespace, "de.BrileTia.UI.Dialogs")]
[assembly: XmlnsDefinition(Xmlns.XmlNamespace, "de.BrileTia.UI.ValidationRules")]
