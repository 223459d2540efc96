// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>Base of the in-window dialogs; subclasses clean up in OnClose.</summary>
    public abstract class BaseMetroDialog : ContentControl
    {
        protected virtual void OnClose()
        {
        }
    }

    /// <summary>A dialog whose content the subclass supplies (usually from XAML).</summary>
    public class CustomDialog : BaseMetroDialog
    {
    }
}
