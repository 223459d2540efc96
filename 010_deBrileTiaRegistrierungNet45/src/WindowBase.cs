/*
 * Base window for this assembly, supplying its string loader and centering each window over its
 * owner.
 */
using de.BrileTia.Metro;
using de.BrileTia.UI.Dialogs;
using System.Windows;

namespace de.BrileTia.Registrierung.Net45
{
    internal class WindowBase : StandaloneMetroWindow
    {
        public WindowBase() : base(StringResourceLoader.Instance, new DialogSettings(startupLocation: WindowStartupLocation.CenterOwner))
        {
        }
    }
}
