/*
 * Spaces a StackPanel's children by writing the ItemSpacing value into each child's bottom margin.
 * This happens whenever the attached value changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI
{
  public static class StackPanelHelper
  {
    [Category("BrileTia UI")]
    [AttachedPropertyBrowsableForType(typeof(StackPanel))]
    public static double GetItemSpacing(DependencyObject obj)
    {
      return (double)obj.GetValue(ItemSpacingProperty);
    }

    public static void SetItemSpacing(DependencyObject obj, double value)
    {
      obj.SetValue(ItemSpacingProperty, value);
    }

    private static void ItemSpacingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The spacing is applied only when the value changes, so children added later keep their own
      // margins.
      StackPanel sp = d as StackPanel;
      if (sp == null) { return; }

      // The last child is skipped so no space follows it. Example: three children with spacing 8
      // get bottom margins 8, 8 and an unchanged third.
      for (int i = 0; i < sp.Children.Count - 1; i++)
      {
        if (sp.Children[i] is FrameworkElement fe)
        {
          // The other margin sides are kept, because only Bottom is overwritten on a copy of the
          // margin.
          Thickness t = fe.Margin;
          t.Bottom = (double)e.NewValue;
          fe.Margin = t;
        }
      }
    }

    public static readonly DependencyProperty ItemSpacingProperty =
      DependencyProperty.RegisterAttached("ItemSpacing", typeof(double), typeof(StackPanelHelper), new PropertyMetadata(0D, ItemSpacingPropertyChanged));
  }
}
