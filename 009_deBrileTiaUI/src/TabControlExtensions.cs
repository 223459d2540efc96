/*
 * Selects a tab by its item object. Returns false, leaving the selection unchanged, when the item
 * is not in the TabControl.
 */
using System.Windows.Controls;

namespace de.BrileTia.UI
{
    public static class TabControlExtensions
    {
        public static bool SelectTab(this TabControl control, object tab)
        {
            int index = control.Items.IndexOf(tab);
            if (0 > index)
            {
                return false;
            }
            control.SelectedIndex = index;
            return true;
        }
    }
}
