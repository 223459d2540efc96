using System.Collections.Generic;
using System.Windows;

namespace de.BrileTia.UI.Dialogs
{
    /// <summary>
    /// Settings a dialog window is built with.
    /// </summary>
    public interface IDialogSettings
    {
        IList<KeyAction> KeyActions { get; }
        Window Owner { get; }
        bool SaveWindowStates { get; }
        string Title { get; }
        bool Topmost { get; }
        WindowStartupLocation WindowStartupLocation { get; }

        /// <summary>
        /// Values that make the saved-state file name differ between dialogs of one type.
        /// </summary>
        object[] GetSaveWindowStatesFileNameAttribute();
    }
}
