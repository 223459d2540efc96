/*
 * Reads an element's DataContext from any thread and returns it typed as T. It falls back to
 * default(T) when the DataContext is null or of another type.
 */
using System;
using System.Windows;

namespace de.BrileTia.UI
{
    public static class FrameworkElementExtension
    {
        public static T GetDataContextAs<T>(this FrameworkElement element)
        {
            return GetDataContextAs<T>(element, false);
        }

        public static T GetDataContextAs<T>(this FrameworkElement element, bool throwIfDataContextIsNotOfTypeT)
        {
            if (element is null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // Read through GetThreadsafeValue, so callers that are not on the UI thread are
            // marshalled to the element's dispatcher.
            object dataContext = element.GetThreadsafeValue((e) => e.DataContext);

            if (dataContext is null)
            {
                return default;
            }

            if (dataContext is T validDataContext)
            {
                return validDataContext;
            }

            // Only a non-null DataContext of the wrong type can throw; a null DataContext always
            // gives default.
            if (throwIfDataContextIsNotOfTypeT)
            {
                throw new InvalidCastException($"{element.GetType()} is not of type {typeof(T).FullName}!");
            }

            return default;
        }
    }
}
