/*
 * Converts implicitly to a PropertyChangedCallback that casts the changed object to
 * TDependencyObject, asks the selector for a handler for that instance, and calls it. This lets
 * one static property registration route each change to a handler chosen per object.
 */
using System.Windows;

namespace de.BrileTia.UI
{
    public struct PropertyChangedCallbackWrapper<TDependencyObject>
        where TDependencyObject : DependencyObject
    {
        private readonly System.Func<TDependencyObject, ThisPropertyChangedCallback> selector;

        public delegate void ThisPropertyChangedCallback(TDependencyObject d, DependencyPropertyChangedEventArgs e);

        public PropertyChangedCallbackWrapper(System.Func<TDependencyObject, ThisPropertyChangedCallback> selector)
        {
            this.selector = selector;
        }

        public static implicit operator PropertyChangedCallback(PropertyChangedCallbackWrapper<TDependencyObject> obj)
        {
            // The returned delegate is bound to a boxed copy of this struct, and that copy carries
            // the selector.
            return obj.PropertyChangedCallbackImpl;
        }

        private void PropertyChangedCallbackImpl(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Throws InvalidCastException if the property changes on an object that is not a
            // TDependencyObject.
            TDependencyObject sourceCast = (TDependencyObject)d;

            var wrappedHandler = this.selector(sourceCast);
            wrappedHandler(sourceCast, e);
        }
    }
}
