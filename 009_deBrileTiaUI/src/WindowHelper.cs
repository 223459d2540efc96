using System.ComponentModel;
using System.Windows;

using de.BrileTia.Core.Windows;
using de.BrileTia.Core.Windows.WinAPI;
using de.BrileTia.UI.SaveWindowState;


namespace de.BrileTia.UI
{
  /// <summary>
  /// Applies a composition accent state to a window through the native helper once the window is
  /// loaded, and switches saving of the window's state.
  /// </summary>
  public static class WindowHelper
  {
    [Category("BrileTia UI")]
    [AttachedPropertyBrowsableForType(typeof(Window))]
    public static AccentState GetCompositionAccentState(DependencyObject obj)
    {
      return (AccentState)obj.GetValue(CompositionAccentStateProperty);
    }

    public static void SetCompositionAccentState(DependencyObject obj, AccentState value)
    {
      obj.SetValue(CompositionAccentStateProperty, value);
    }

    private static void ApplyCompositionAccentState(Window wind)
    {
      Winuser.ApplyCompositionAccentState(wind, (AccentState)wind.GetValue(CompositionAccentStateProperty));
    }

    private static void CompositionAccentStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is not Window wind) { return; }

      // The native call needs the window handle, so changes before loading are applied from the
      // Loaded handler.
      if (!wind.IsLoaded)
      {
        wind.Loaded -= Wind_Loaded;
        wind.Loaded += Wind_Loaded;
        return;
      }

      ApplyCompositionAccentState(wind);
    }

    private static void Wind_Loaded(object sender, RoutedEventArgs e)
    {
      Window wind = sender as Window;
      // Reads the current property value, so several changes before loading apply only the last.
      ApplyCompositionAccentState(wind);
      wind.Loaded -= Wind_Loaded;
    }

    /// <summary>
    /// The default value triggers no change callback, so a window that never sets the property is
    /// left untouched.
    /// </summary>
    public static readonly DependencyProperty CompositionAccentStateProperty = DependencyProperty.RegisterAttached(
      "CompositionAccentState", typeof(AccentState), typeof(WindowHelper), new PropertyMetadata(AccentState.Disabled, CompositionAccentStateChanged));

    /// <summary>
    /// Turns saving and restoring of the window's state on or off.
    /// </summary>
    public static void SetSaveWindowStates(this Window window, bool value)
    {
      var storage = SaveWindowStates.GetSaveWindowStates(window, value);
      if (storage != null)
        storage.IsEnabled = value;
    }

    /// <summary>
    /// The object that saves the window's state, made on the first call.
    /// </summary>
    public static SaveWindowStates GetSaveWindowStatesStorage(this Window window)
    {
      return SaveWindowStates.GetSaveWindowStates(window, true);
    }
  }
}
