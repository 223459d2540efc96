/*
 * Lets a callback observe windows being added to an Application by using reflection to replace the
 * application's private window list with a WindowCollection whose inner storage is an
 * AddCallbackArrayList built from that callback.
 */
using System.Windows;
using System.Reflection;

namespace de.BrileTia.UI
{
    public static class ApplicationExtension
    {
        public static void SetWindowAddedCallback(this Application app, System.Action<int, object> addedCallback)
        {
            System.Type windowCollectionType = typeof(WindowCollection);
            System.Type appType = typeof(Application);
            FieldInfo listFieldInfo = windowCollectionType.GetField("_list", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo appWindowListfieldInfo = appType.GetField("_appWindowList", BindingFlags.NonPublic | BindingFlags.Instance);
            // A non-null private list means the application already has its own window collection,
            // which this method will not replace, so call it before any window exists.
            if (appWindowListfieldInfo.GetValue(app) != null)
            {
                throw new System.InvalidOperationException("Application can not contain any Windows!");
            }
            Core.Collection.AddCallbackArrayList callbackCollection = new Core.Collection.AddCallbackArrayList(addedCallback);
            WindowCollection newWindowCollection = new WindowCollection();
            // The inner list is swapped before the collection is installed on the application.
            listFieldInfo.SetValue(newWindowCollection, callbackCollection);
            appWindowListfieldInfo.SetValue(app, newWindowCollection);
        }
    }
}
