/*
 * Holds the three Visibility choices that subclasses pick from. TrueVisibility defaults to
 * Visible, the enum's zero value.
 */
using System;
using System.Windows;

namespace de.BrileTia.UI.Converter
{
  public abstract class ToVisibilityConverterBase : LSValueConverter
  {
    public Visibility TrueVisibility { get; set; }
    public Visibility FalseVisibility { get; set; } = Visibility.Collapsed;
    public Visibility NullVisibility { get; set; } = Visibility.Hidden;
  }
}
