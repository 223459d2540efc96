// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System.Windows;
using System.Windows.Input;

namespace ControlzEx
{
    public static class KeyboardNavigationEx
    {
        /// <summary>Gives the element logical and keyboard focus.</summary>
        public static void Focus(UIElement element)
        {
            element?.Focus();
            Keyboard.Focus(element);
        }
    }
}
