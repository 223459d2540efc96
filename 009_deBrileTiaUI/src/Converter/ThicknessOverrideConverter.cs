/*
 * Copies a Thickness and replaces each side whose override is set, leaving the other sides as they
 * were bound.
 */
using System;
using System.Globalization;
using System.Windows;

namespace de.BrileTia.UI.Converter
{
  /// <summary>
  /// Through the generic base, ProvideValue hands out the shared Instance, whose four overrides are
  /// all unset.
  /// </summary>
  public class ThicknessOverrideConverter : LSValueConverter<ThicknessOverrideConverter>
  {
    public double? BottomOverride { get; set; }
    public double? LeftOverride { get; set; }
    public double? RightOverride { get; set; }
    public double? TopOverride { get; set; }

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // For null no value is produced, so the target keeps its fallback.
      if(value == null)
      {
        return DependencyProperty.UnsetValue;
      }

      Thickness fromThickness;
      if(value is Thickness valueThickness)
      {
        fromThickness = valueThickness;
      }
      else
      {
        throw new ArgumentException(string.Format("Value is not of type {0}!", typeof(Thickness)), "thickness");
      }

      // Example: a bound (1, 2, 3, 4) with TopOverride 0 gives (1, 0, 3, 4). The constructor order
      // is Left, Top, Right, Bottom.
      return new Thickness
      {
        Left = LeftOverride.HasValue ? LeftOverride.Value : fromThickness.Left,
        Top = TopOverride.HasValue ? TopOverride.Value : fromThickness.Top,
        Right = RightOverride.HasValue ? RightOverride.Value : fromThickness.Right,
        Bottom = BottomOverride.HasValue ? BottomOverride.Value : fromThickness.Bottom
      };
    }
  }
}
