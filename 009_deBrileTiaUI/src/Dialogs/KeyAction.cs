/*
 * Keyboard action base: IsKey tests a key and Execute runs the action; by default it neither
 * closes the dialog nor counts presses.
 */
using System.Windows.Input;

namespace de.BrileTia.UI.Dialogs
{
    public abstract class KeyAction
    {
        public virtual bool CloseAfterExecution => false;
        public virtual int? PressCount => null;

        public abstract void Execute();
        public abstract bool IsKey(Key key, KeyboardDevice keyboardDevice);
    }
}
