/*
 * Gives dialogs a SearchOnKeyboardInput flag copied at construction from a static default, so
 * changing the default affects only dialogs created afterwards.
 */
using System.Windows;
using de.BrileTia.Core.Threading;

namespace de.BrileTia.UI.Dialogs
{
    public static class SearchOnKeyboardInputDialogBase
    {
        public static bool DefaultSearchOnKeyboardInput { get; set; } = true;
    }

    public abstract class SearchOnKeyboardInputDialogBase<T> : DialogBase<T>
        where T : Window
    {
        public bool SearchOnKeyboardInput { get; set; } = SearchOnKeyboardInputDialogBase.DefaultSearchOnKeyboardInput;
    }
}
