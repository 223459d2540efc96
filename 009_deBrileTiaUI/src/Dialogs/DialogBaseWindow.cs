using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using de.BrileTia.UI.SaveWindowState;

namespace de.BrileTia.UI.Dialogs
{
    /// <summary>
    /// Dialog window set up from <see cref="IDialogSettings"/>: title, topmost, owner, startup
    /// location, saved window state and key actions.
    /// </summary>
    public class DialogBase : Window
    {
        private readonly Dictionary<KeyAction, int> keyActionCounter = new Dictionary<KeyAction, int>();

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
            if (settings.KeyActions != null && settings.KeyActions.Count > 0)
                KeyUp += KeyActionsKeyUp;
        }

        public IDialogSettings DialogSettings { get; }

        /// <summary>
        /// An action with a PressCount runs on that many consecutive presses of its key; any other
        /// key starts the count again.
        /// </summary>
        private void KeyActionsKeyUp(object sender, KeyEventArgs e)
        {
            foreach (KeyAction act in DialogSettings.KeyActions)
            {
                if (!act.IsKey(e.Key, e.KeyboardDevice))
                {
                    keyActionCounter.Remove(act);
                    continue;
                }

                keyActionCounter.TryGetValue(act, out int counter);
                if (++counter < (act.PressCount ?? 1))
                {
                    keyActionCounter[act] = counter;
                    continue;
                }

                keyActionCounter.Remove(act);
                act.Execute();
                if (act.CloseAfterExecution)
                    this.SetDialogResultOrClose(true);
            }
        }
    }
}
