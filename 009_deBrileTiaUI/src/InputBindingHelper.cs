/*
 * Lets markup attach one InputBinding, or a list of them, to a UIElement through the attached
 * Attach property. On each change the callback first removes what the old value had added to the
 * element's InputBindings. It then adds what the new value holds, so replacing the value swaps
 * bindings instead of accumulating them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace de.BrileTia.UI
{

    public static class InputBindingHelper
    {
        /// <summary>
        /// With the default of null, the first set only adds bindings and has nothing to remove.
        /// </summary>
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached("Attach", typeof(Object), typeof(InputBindingHelper), new PropertyMetadata(null, AttachPropertyChangedCallback));

        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableWhenAttributePresent(typeof(UidPropertyAttribute))]
        public static Object GetAttach(DependencyObject obj)
        {
            return obj.GetValue(AttachProperty);
        }
        public static void SetAttach(DependencyObject obj, object value)
        {
            obj.SetValue(AttachProperty, value);
        }
        private static void AttachPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            // Only UIElement carries an InputBindings collection, so attaching to any other
            // DependencyObject fails at once.
            if (element == null)
                throw new ArgumentException(String.Format("Argument '{0}' is not of type {1}!", nameof(d), typeof(UIElement)), nameof(d));
            if (e.OldValue is InputBinding oldBinding)
            {
                element.InputBindings.Remove(oldBinding);
            }
            else if (e.OldValue is IList oldList)
            {
                // Each list entry is cast to InputBinding, so an entry of another type throws
                // InvalidCastException partway through the loop.
                foreach (InputBinding binding in oldList)
                {
                    element.InputBindings.Remove(binding);
                }
            }
            // Setting the value to anything non-null that is neither InputBinding nor IList
            // throws here, and only after the old bindings were already removed.
            if (e.NewValue is InputBinding newBinding)
            {
                element.InputBindings.Add(newBinding);
            }
            else if (e.NewValue is IList newList)
            {
                foreach (InputBinding binding in newList)
                {
                    element.InputBindings.Add(binding);
                }
            }
            else if (e.NewValue != null)
                throw new InvalidCastException(String.Format("{0} is not of type {1} or {2}!", nameof(e.NewValue), typeof(InputBinding), typeof(IList)));
        }

    }
}
