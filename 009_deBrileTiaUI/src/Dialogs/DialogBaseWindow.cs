using System;
using System.Windows;
using de.BrileTia.UI.SaveWindowState;

namespace de.BrileTia.UI.Dialogs
{
    /// <summary>
    /// Dialog window set up from <see cref="IDialogSettings"/>: title, topmost, owner, startup
    /// location and saved window state.
    /// </summary>
    public class DialogBase : Window
    {
        public DialogBase(IDialogSettings settings)
        {
            DialogSettings = settings ?? throw new ArgumentNullException(nameof(settings));

            WindowStartupLocation = settings.WindowStartupLocation;
            Topmost = settings.Topmost;
            if (settings.Owner != null)
                Owner = settings.Owner;
            if (!string.IsNullOrWhiteSpace(settings.Title))
                Title = settings.Title;
            if (settings.SaveWindowStates)
                SaveWindowStates.GetSaveWindowStates(this, true);
        }

        public IDialogSettings DialogSettings { get; }
    }
}
