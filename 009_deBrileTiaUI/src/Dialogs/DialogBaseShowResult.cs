using System.Windows;

namespace de.BrileTia.UI.Dialogs
{
    public abstract partial class DialogBase<T>
    {
        /// <summary>
        /// The result handed to the callback of <see cref="Show(OnShowClosedCallback)"/> once the
        /// window has closed: true only when the window set its DialogResult to true.
        /// </summary>
        protected virtual bool GetShowResult(T window)
        {
            return ((Window)window).DialogResult == true;
        }
    }
}
