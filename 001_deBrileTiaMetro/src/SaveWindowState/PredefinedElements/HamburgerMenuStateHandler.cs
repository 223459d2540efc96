/*
 * Persists a HamburgerMenu's pane-open state as a nullable bool.
 */
using MahApps.Metro.Controls;
using System.Windows;
using de.BrileTia.UI.SaveWindowState.PredefinedElements;

namespace de.BrileTia.Metro.SaveWindowState.PredefinedElements
{
    public sealed class HamburgerMenuStateHandler : BoolValueStateHandler<HamburgerMenu>
    {

        protected override bool? GetValue(HamburgerMenu obj)
        {
            return obj.IsPaneOpen;
        }

        protected override void SetValue(HamburgerMenu obj, bool? value)
        {
            // With no saved value, the pane opens.
            obj.IsPaneOpen = value.HasValue ? value.Value : true;
        }
    }
}
