/*
 * Immutable set of dialog options exposed as IDialogSettings: title, topmost, window-state saving,
 * startup location, key actions, file-name attributes and owner. The two shorter constructors
 * forward to the full one and fill the arguments they omit with null.
 */
using System.Collections.Generic;
using System.Windows;

namespace de.BrileTia.UI.Dialogs
{
    public sealed class DialogSettings : IDialogSettings
    {
        /// <summary>
        /// A params list of key actions becomes the IList argument, with no file-name attributes
        /// and no owner.
        /// </summary>
        public DialogSettings(string title, bool topmost, bool saveWindowStates, WindowStartupLocation startupLocation, params KeyAction[] keyActions) : this(title, topmost, saveWindowStates, startupLocation, keyActions, null) { }
        /// <summary>
        /// The trailing params array supplies the file-name attributes; the owner is left null.
        /// </summary>
        public DialogSettings(string title, bool topmost, bool saveWindowStates, WindowStartupLocation startupLocation, IList<KeyAction> keyActions, params object[] saveWindowStatesFileNameAttibutes) : this(title, topmost, saveWindowStates, startupLocation, keyActions, saveWindowStatesFileNameAttibutes, null) { }
        /// <summary>
        /// Stores the values as given; null lists and owner are kept as null. Every parameter is
        /// optional, so callers may name only the ones they set.
        /// </summary>
        public DialogSettings(string title = null, bool topmost = false, bool saveWindowStates = false, WindowStartupLocation startupLocation = WindowStartupLocation.Manual, IList<KeyAction> keyActions = null, object[] saveWindowStatesFileNameAttibutes = null, Window owner = null)
        {
            Title = title;
            Topmost = topmost;
            SaveWindowStates = saveWindowStates;
            WindowStartupLocation = startupLocation;
            KeyActions = keyActions;
            SaveWindowStatesFileNameAttibute = saveWindowStatesFileNameAttibutes;
            Owner = owner;
        }

        public IList<KeyAction> KeyActions { get; }
        public Window Owner { get; }
        public bool SaveWindowStates { get; }
        public object[] SaveWindowStatesFileNameAttibute { get; }
        public string Title { get; }
        public bool Topmost { get; }
        public WindowStartupLocation WindowStartupLocation { get; }

        /// <summary>
        /// Returns the stored array itself, which may be null.
        /// </summary>
        public object[] GetSaveWindowStatesFileNameAttribute()
        {
            return SaveWindowStatesFileNameAttibute;
        }
    }
}
