/*
 * Shows any content over an element by means of an adorner, driven by the Show and Content
 * attached properties. When Show changes on a loaded element, a new AdornerContentPresenter is
 * created, its content is bound to the element's Content value, and it is added to the element's
 * adorner layer. It is also stored in a read-only attached property so that hiding can remove it
 * later. On an element that is not loaded yet, the work is deferred to a one-shot Loaded handler
 * that runs the change callback again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace de.BrileTia.UI
{
  public static class SimpleOverlay
  {
    /// <summary>
    /// These attributes only list the property in designers for the named element types. It can
    /// still be set on any DependencyObject.
    /// </summary>
    [Category("BrileTia UI")]
    [AttachedPropertyBrowsableForType(typeof(UIElement))]
    [AttachedPropertyBrowsableForType(typeof(Grid))]
    [AttachedPropertyBrowsableForType(typeof(Border))]
    [AttachedPropertyBrowsableForType(typeof(Label))]
    [AttachedPropertyBrowsableForType(typeof(ListView))]
    [AttachedPropertyBrowsableForType(typeof(ListBox))]
    [AttachedPropertyBrowsableForType(typeof(TextBlock))]
    [AttachedPropertyBrowsableForType(typeof(TextBox))]
    [AttachedPropertyBrowsableForType(typeof(CheckBox))]
    [AttachedPropertyBrowsableForType(typeof(ComboBox))]
    public static object GetContent(DependencyObject obj)
    {
      return (obj.GetValue(ContentProperty));
    }

    [Category("BrileTia UI")]
    [AttachedPropertyBrowsableForType(typeof(UIElement))]
    [AttachedPropertyBrowsableForType(typeof(Grid))]
    [AttachedPropertyBrowsableForType(typeof(Border))]
    [AttachedPropertyBrowsableForType(typeof(Label))]
    [AttachedPropertyBrowsableForType(typeof(ListView))]
    [AttachedPropertyBrowsableForType(typeof(ListBox))]
    [AttachedPropertyBrowsableForType(typeof(TextBlock))]
    [AttachedPropertyBrowsableForType(typeof(TextBox))]
    [AttachedPropertyBrowsableForType(typeof(CheckBox))]
    [AttachedPropertyBrowsableForType(typeof(ComboBox))]
    public static bool GetShow(DependencyObject obj)
    {
      return ((bool)obj.GetValue(ShowProperty));
    }

    public static void SetContent(DependencyObject obj, object value)
    {
      obj.SetValue(ContentProperty, value);
    }

    public static void SetShow(DependencyObject obj, bool value)
    {
      obj.SetValue(ShowProperty, value);
    }

    private static void Element_LoadedFireOnce(object sender, RoutedEventArgs e)
    {
      FrameworkElement fe = (FrameworkElement)sender;
      fe.Loaded -= Element_LoadedFireOnce;
      // Default event args are enough here, because the callback reads the current Show value from
      // the element, not from the args.
      ShowPropertyChangedCallback(fe, default(DependencyPropertyChangedEventArgs));
    }

    private static void ShowPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FrameworkElement customUiElement = d as FrameworkElement;

      // Loaded and IsLoaded are needed for the deferral, so other DependencyObjects are rejected
      // with an exception.
      if (customUiElement == null) { throw new InvalidOperationException("Element must be FrameworkElement"); }

      if (!customUiElement.IsLoaded)
      {
        // Removing the handler first keeps repeated changes before load from stacking several
        // Loaded handlers.
        customUiElement.Loaded -= Element_LoadedFireOnce;
        customUiElement.Loaded += Element_LoadedFireOnce;
        return;
      }

      AdornerLayer layer = AdornerLayer.GetAdornerLayer(customUiElement);
      // GetAdornerLayer returns null when no adorner layer exists above the element, and that case
      // throws here.
      if (layer == null) { throw new InvalidOperationException("AdordnerLayer not found"); }

      AdornerContentPresenter adorner = (AdornerContentPresenter)d.GetValue(AdornerContentPresenterProperty);

      if (GetShow(d))
      {
        adorner = new AdornerContentPresenter(customUiElement);

        // The binding source is the element and the path is the attached Content property, so
        // later Content changes update the overlay.
        Binding binding = new Binding
        {
          Source = customUiElement,
          Path = new PropertyPath(ContentProperty),
        };
        adorner.ContentPresenter.SetBinding(ContentPresenter.ContentProperty, binding);

        layer.Add(adorner);

        // Written through the key, because the public property is read-only. Only this class can
        // set it.
        d.SetValue(AdornerContentPresenterPropertyKey, adorner);
      }
      else
      {
        // Hiding an element that has no stored adorner does nothing.
        if (adorner != null)
        {
          layer.Remove(adorner);
          d.SetValue(AdornerContentPresenterPropertyKey, null);
        }
      }
    }

    /// <summary>
    /// A per-element slot that holds the current adorner, or null while the overlay is hidden.
    /// </summary>
    private static readonly DependencyPropertyKey AdornerContentPresenterPropertyKey =
        DependencyProperty.RegisterAttachedReadOnly("AdornerContentPresenter", typeof(AdornerContentPresenter), typeof(SimpleOverlay), new PropertyMetadata(null));

    public static readonly DependencyProperty AdornerContentPresenterProperty =
        AdornerContentPresenterPropertyKey.DependencyProperty;

    public static readonly DependencyProperty ContentProperty =
        DependencyProperty.RegisterAttached("Content", typeof(object), typeof(SimpleOverlay));

    /// <summary>
    /// The default is false, so nothing is shown until Show is set to true.
    /// </summary>
    public static readonly DependencyProperty ShowProperty =
        DependencyProperty.RegisterAttached(
            "Show",
            typeof(bool),
            typeof(SimpleOverlay),
            new PropertyMetadata(false, ShowPropertyChangedCallback));
  }
}
