/*
 * Registers an IsObsolete attached flag that resource objects such as styles can carry. On every
 * lookup while checking is enabled, the dictionary writes three trace warning lines when the
 * returned value carries the flag. Whether checking is enabled is decided once, when the
 * dictionary is constructed.
 */
using System;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI
{
  /// <summary>
  /// A resource dictionary that raises warnings while a debugger is attached if an element 
  /// marked by attached dependeny property IsObsolete is accessed.
  /// </summary>
  public class ObsoletableResouceDictionary 
    : ResourceDictionary
  {
    /// <summary>
    /// Captured once in the constructor, so attaching a debugger later does not turn checking on
    /// for an existing dictionary.
    /// </summary>
    public bool KeyCheckEnabled { get; }


    public static readonly DependencyProperty IsObsoleteProperty
      = DependencyProperty.RegisterAttached(
          "IsObsolete",
          typeof(bool),
          typeof(ObsoletableResouceDictionary),
          new PropertyMetadata(false));

    /// <summary>
    /// The attribute only offers the property on Style elements in designers. It can still be set
    /// on any DependencyObject.
    /// </summary>
    [AttachedPropertyBrowsableForType(typeof(Style))]
    [System.ComponentModel.Category("ObsoletableResouceDictionary")]
    public static bool GetIsObsolete(DependencyObject obj)
    {
      return (bool)obj.GetValue(IsObsoleteProperty);
    }

    public static void SetIsObsolete(DependencyObject obj, bool value)
    {
      obj.SetValue(IsObsoleteProperty, value);
    }


    public ObsoletableResouceDictionary()
    {
      KeyCheckEnabled = Debugger.IsAttached;
    }

    protected override void OnGettingValue(object key, ref object value, out bool canCache)
    {
      // The base call runs first so that value holds the resolved resource before it is inspected.
      base.OnGettingValue(key, ref value, out canCache);
      if (!KeyCheckEnabled)
        return;

      // Only DependencyObject values can hold the attached flag, so values such as plain strings
      // are skipped.
      if (value is not DependencyObject depObj) { return; }

      if (GetIsObsolete(depObj))
      {
        Trace.TraceWarning("============================");
        Trace.TraceWarning($"Key {key} / Object {value.GetType().FullName} in {this.GetType().Name} is marked as Obsolete!");
        Trace.TraceWarning("============================");
      }
    }
  }
}
