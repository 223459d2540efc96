/*
 * Provides an attached Show property that adds an adorner to an element while true and removes it
 * when false. The two generic parameters name the concrete adorner and its factory. Each such pair
 * therefore gets its own Show property, its own factory created through the parameterless
 * constructor, and its own hidden Instance property that remembers the adorner placed on each
 * element. Show_Changed finds the adorner layer of the element's outermost AdornerDecorator, asks
 * the factory for a new adorner and stores it in Instance so it can be removed later.
 */
using de.BrileTia.UI;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace de.BrileTia.Metro.Dialogs.Help
{
    public abstract class BindableAdorner<TDerivedAdornerType, TDerivedFactoryType> : Adorner
        where TDerivedAdornerType : BindableAdorner<TDerivedAdornerType, TDerivedFactoryType>
        where TDerivedFactoryType : BindableAdornerFactory<TDerivedAdornerType, TDerivedFactoryType>, new()
    {
        public static readonly DependencyProperty ShowProperty = DependencyProperty.RegisterAttached("Show", typeof(bool), typeof(TDerivedAdornerType), new PropertyMetadata(false, Show_Changed));
        private static readonly TDerivedFactoryType FactoryInstance = new TDerivedFactoryType();
        private static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached("Instance", typeof(TDerivedAdornerType), typeof(TDerivedAdornerType), new PropertyMetadata());

        public BindableAdorner(UIElement adornedElement) : base(adornedElement)
        { 
        }



        /// <summary>
        /// Walks visual parents up to the root and keeps the last AdornerDecorator seen, so the
        /// outermost one wins rather than the nearest. It returns null when none lies above the
        /// element.
        /// </summary>
        private static AdornerDecorator GetAdornerDecorator(DependencyObject element)
        {
            AdornerDecorator adornerDecorator = null;

            while (element != null)
            {
                element = VisualTreeHelper.GetParent(element);
                if (element is AdornerDecorator item)
                {
                    adornerDecorator = item;
                }
            }

            return adornerDecorator;
        }

        /// <summary>
        /// Follows logical parents through FrameworkElement.Parent and returns the first one of
        /// type T, or null when the chain ends.
        /// </summary>
        private static T GetParent<T>(FrameworkElement child) where T : class
        {
            object parentControl = child?.Parent;

            while (parentControl != null)
            {
                if (parentControl is T result)
                {
                    return result;
                }
                else
                {
                    parentControl = (parentControl as FrameworkElement)?.Parent;
                }
            }

            return default(T);
        }


        private static void MakeVisible(DependencyObject obj)
        {

            if (!(obj is FrameworkElement control))
            {
                return;
            }

            while (control != null)
            {
                if (control is TabItem tabItem)
                {
                    var parentTabControl = GetParent<TabControl>(tabItem);

                    if (parentTabControl != null)
                    {
                        if (tabItem.Visibility == Visibility.Visible && tabItem.IsEnabled && parentTabControl.IsEnabled)
                        {
                            parentTabControl.SelectedItem = tabItem;
                        }
                        control = parentTabControl;
                    }
                }
                else
                {
                    control = control.Parent as FrameworkElement;
                }
            }
        }

        private static void Show_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
            {
                return;
            }

            // Changes are ignored in design mode. They are also ignored when the element has no
            // AdornerDecorator ancestor at that moment, e.g. before it is placed in a visual tree.
            if (element.IsInDesignMode())
            {
                return;
            }

            var adornerDecorator = GetAdornerDecorator(element);
            if (adornerDecorator == null)
            {
                return;
            }

            var bindableAdorner = (TDerivedAdornerType)element.GetValue(InstanceProperty);
            if ((bool)e.NewValue)
            {
                // An adorner already stored for this element is removed before a fresh one from
                // the factory is added, so a stale adorner is not left in the layer.
                if (bindableAdorner != null)
                {
                    adornerDecorator.AdornerLayer.Remove(bindableAdorner);
                }

                bindableAdorner = FactoryInstance.CreateInstance(adornerDecorator, element);
                adornerDecorator.AdornerLayer.Add(bindableAdorner);
                element.SetValue(InstanceProperty, bindableAdorner);
            }
            else
            {
                if (bindableAdorner != null)
                {
                    adornerDecorator.AdornerLayer.Remove(bindableAdorner);
                    element.SetValue(InstanceProperty, null);
                }
            }
        }

    }

    /// <summary>
    /// Called each time Show turns true, with the decorator whose adorner layer will hold the
    /// result and the element to adorn.
    /// </summary>
    public abstract class BindableAdornerFactory<TDerivedAdornerType, TDerivedFactoryType>
        where TDerivedAdornerType : BindableAdorner<TDerivedAdornerType, TDerivedFactoryType>
        where TDerivedFactoryType : BindableAdornerFactory<TDerivedAdornerType, TDerivedFactoryType>, new()
    {
        public abstract TDerivedAdornerType CreateInstance(AdornerDecorator decorator, UIElement adornedElement);
    }
}
