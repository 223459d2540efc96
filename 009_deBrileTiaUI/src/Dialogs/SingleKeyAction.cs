/*
 * A key action bound to one key; when executed it passes itself to its callback. The
 * three-argument constructor leaves PressCount null.
 */
using System;
using System.Windows.Input;

namespace de.BrileTia.UI.Dialogs
{
    public class SingleKeyAction : KeyAction
    {
        public SingleKeyAction(Key key, bool closeAfterExecution, Action<SingleKeyAction> callback) : this(key, null, closeAfterExecution, callback) { }
        public SingleKeyAction(Key key, int? count, bool closeAfterExecution, Action<SingleKeyAction> callback)
        {
            Key = key;
            PressCount = count;
            Callback = callback;
            CloseAfterExecution = closeAfterExecution;
        }

        public Action<SingleKeyAction> Callback { get; }
        public override bool CloseAfterExecution { get; }
        public Key Key { get; }
        public override int? PressCount { get; }

        public override void Execute()
        {
            Callback(this);
        }
        public override bool IsKey(Key key, KeyboardDevice keyboardDevice)
        {
            // Only the key is compared and keyboardDevice is ignored, so modifiers such as Ctrl do
            // not affect the match.
            return key == Key;
        }
    }
}
