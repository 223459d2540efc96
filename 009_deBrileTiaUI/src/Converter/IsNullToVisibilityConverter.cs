/*
 * Chooses a Visibility from whether the bound value is null: null gets TrueVisibility and anything
 * else gets FalseVisibility.
 */
using System;
using System.Globalization;
using System.Windows;

namespace de.BrileTia.UI.Converter
{
  public class IsNullToVisibilityConverter : ToVisibilityConverterBase
  {
    public IsNullToVisibilityConverter() : base() { }

    public static new readonly IsNullToVisibilityConverter Instance = new IsNullToVisibilityConverter();
    /// <summary>
    /// With the inherited defaults, Instance shows on null (TrueVisibility is Visible) and
    /// collapses otherwise. This instance reverses that: it collapses on null and shows otherwise.
    /// </summary>
    public static readonly IsNullToVisibilityConverter InstanceNot = new IsNullToVisibilityConverter
    {
      NullVisibility = Visibility.Hidden,
      FalseVisibility = Visibility.Visible,
      TrueVisibility = Visibility.Collapsed
    };

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value == null ? TrueVisibility : FalseVisibility;
    }
  }
}
