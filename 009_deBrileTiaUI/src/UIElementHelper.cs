/*
 * Fixes an element's maximum height at the height it has once loaded. When the attached flag
 * becomes true, MaxHeight is set to ActualHeight right away if the element is loaded, or else on
 * its Loaded event. A false value returns at once.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI
{
  public static class UIElementHelper
  {
    [Category("BrileTia UI")]
    [AttachedPropertyBrowsableForType(typeof(ScrollViewer))]
    [AttachedPropertyBrowsableForType(typeof(TextBox))]
    public static bool GetSetMaxHeigtAfterLoadToHeight(DependencyObject obj)
    {
      return ((bool)obj.GetValue(SetMaxHeigtAfterLoadToHeightProperty));
    }

    public static void SetSetMaxHeigtAfterLoadToHeight(DependencyObject obj, bool value)
    {
      obj.SetValue(SetMaxHeigtAfterLoadToHeightProperty, value);
    }

    private static void SetMaxHeigtAfterLoadToHeight_Element_Loaded(object sender, RoutedEventArgs e)
    {
      FrameworkElement fe = sender as FrameworkElement;
      // The args are not used, which is why the callback can pass null. Example: an element loaded
      // at ActualHeight 240 gets MaxHeight 240, so later content cannot make it taller.
      fe.SetValue(FrameworkElement.MaxHeightProperty, fe.ActualHeight);
    }

    private static void SetMaxHeigtAfterLoadToHeightPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is not FrameworkElement fe) { return; }

      // The property has no explicit default, so it starts as false, and the callback runs only
      // when the value changes.
      if ((bool)e.NewValue == false) { return; }

      if (fe.IsLoaded)
      {
        SetMaxHeigtAfterLoadToHeight_Element_Loaded(fe, null);
      }
      else
      {
        // Removing before adding keeps a repeated true from attaching two handlers. The handler
        // stays attached, so every later Loaded event sets MaxHeight again.
        fe.Loaded -= SetMaxHeigtAfterLoadToHeight_Element_Loaded;
        fe.Loaded += SetMaxHeigtAfterLoadToHeight_Element_Loaded;
      }
    }

    public static readonly DependencyProperty SetMaxHeigtAfterLoadToHeightProperty =
        DependencyProperty.RegisterAttached("SetMaxHeigtAfterLoadToHeight", typeof(bool), typeof(UIElementHelper), new PropertyMetadata(SetMaxHeigtAfterLoadToHeightPropertyChangedCallback));
  }
}
