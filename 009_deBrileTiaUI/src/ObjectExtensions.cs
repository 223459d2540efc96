/*
 * Reports designer mode for any object. Inputs that are not DependencyObjects, null included, are
 * answered by querying a newly created DependencyObject.
 */
using System.ComponentModel;
using System.Windows;

namespace de.BrileTia.UI
{
    public static class ObjectExtensions
    {
        public static bool IsInDesignMode(this object obj)
        {
            DependencyObject depObj = obj as DependencyObject;
            if (depObj is null)
            {
                depObj = new DependencyObject();
            }
            return DesignerProperties.GetIsInDesignMode(depObj);
        }
    }
}
