/*
 * Adds four opt-in behaviors to TextBox through attached properties. A double click opens a mailto
 * link for mail text. Return pushes a pending Text binding value to its source. A NavigationInfo
 * object handles PreviewKeyDown. Focus selects all text. Each change callback first unsubscribes
 * its handler and subscribes again only when the new value turns the behavior on, so toggling
 * never doubles a handler. A private attached flag records, per text box, whether select-all has
 * already been done for the current focus.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using de.BrileTia.Core;

namespace de.BrileTia.UI
{
  public static class TextBoxHelper
  {
    [Category("BrileTia UI")]
    [AttachedPropertyBrowsableForType(typeof(TextBox))]
    public static bool GetDoubleClickOpensMailTo(DependencyObject obj)
    {
      return (bool)obj.GetValue(DoubleClickOpensMailToProperty);
    }

    [Category("BrileTia UI")]
    [AttachedPropertyBrowsableForType(typeof(TextBox))]
    public static bool GetEnterSubmitsValue(DependencyObject obj)
    {
      return (bool)obj.GetValue(EnterSubmitsValueProperty);
    }

    [Category("BrileTia UI")]
    [AttachedPropertyBrowsableForType(typeof(TextBox))]
    public static NavigationInfo GetRemoteSelectorNavigation(DependencyObject obj)
    {
      return obj.GetValue(RemoteSelectorNavigationProperty) as NavigationInfo;
    }

    public static void SetDoubleClickOpensMailTo(DependencyObject obj, bool value)
    {
      obj.SetValue(DoubleClickOpensMailToProperty, value);
    }

    public static void SetEnterSubmitsValue(DependencyObject obj, bool value)
    {
      obj.SetValue(EnterSubmitsValueProperty, value);
    }

    public static void SetRemoteSelectorNavigation(DependencyObject obj, NavigationInfo value)
    {
      obj.SetValue(RemoteSelectorNavigationProperty, value);
    }

    private static void DoubleClickOpensMailToProperty_TextBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // For text that IsMail rejects, the double click is left unhandled and keeps its normal
      // behavior.
      if (sender is not TextBox tb || !tb.Text.IsMail()) { return; }

      try
      {
        // A failure to start is shown in a message box rather than thrown. The double click counts
        // as handled either way.
        System.Diagnostics.Process.Start("mailto:" + tb.Text);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }

      e.Handled = true;
    }

    private static void DoubleClickOpensMailToPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is not TextBox tb) { return; }
      tb.PreviewMouseDoubleClick -= DoubleClickOpensMailToProperty_TextBox_PreviewMouseDoubleClick;
      // The as bool? conversion treats null or a non-bool value as off.
      if (e.NewValue as bool? == true)
      {
        tb.PreviewMouseDoubleClick += DoubleClickOpensMailToProperty_TextBox_PreviewMouseDoubleClick;
      }
    }

    private static void EnterSubmitsValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is not TextBox tb) { return; }

      bool newValue = (bool)e.NewValue;

      tb.PreviewKeyUp -= EnterSubmitsValuePropertyChanged_TextBox_PreviewKeyUp;
      if (newValue)
      {
        tb.PreviewKeyUp += EnterSubmitsValuePropertyChanged_TextBox_PreviewKeyUp;
      }
    }

    private static void EnterSubmitsValuePropertyChanged_TextBox_PreviewKeyUp(object sender, KeyEventArgs e)
    {
      if (sender is not TextBox tb) { return; }

      if (e.Key == Key.Return)
      {
        // Only the Text binding is considered. Without one, Return does nothing further.
        BindingExpression be = BindingOperations.GetBindingExpression(tb, TextBox.TextProperty);
        if (be == null) { return; }

        // IsDirty is true when the text changed but the source has not yet been updated, as with
        // LostFocus triggers. Only then is the key marked handled.
        if (be.IsDirty)
        {
          be.UpdateSource();
          e.Handled = true;
        }
        // The text is selected after every Return, even when nothing was submitted, so the next
        // typing replaces it.
        tb.SelectAll();
      }
    }

    private static void RemoteSelectorNavigationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is not TextBox tb) { return; }

      if (e.OldValue is NavigationInfo old)
      {
        // Unsubscribing the replaced object's handler stops it from still receiving keys after a
        // new NavigationInfo is set.
        tb.PreviewKeyDown -= old.TextBox_PreviewKeyDown;
      }

      if (e.NewValue is NavigationInfo newValue)
      {
        // Removing before adding keeps the same object from being subscribed twice.
        tb.PreviewKeyDown -= newValue.TextBox_PreviewKeyDown;
        tb.PreviewKeyDown += newValue.TextBox_PreviewKeyDown;
      }
    }

    [Category("BrileTia UI")]
    [AttachedPropertyBrowsableForType(typeof(TextBox))]
    public static bool GetSelectAllTextOnFocus(DependencyObject obj)
    {
      return (bool)obj.GetValue(SelectAllTextOnFocusProperty);
    }

    public static void SetSelectAllTextOnFocus(DependencyObject obj, bool value)
    {
      obj.SetValue(SelectAllTextOnFocusProperty, value);
    }

    private static void SelectAllTextOnFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is not TextBox tb) { return; }

      tb.GotFocus -= SelectAllTextOnFocusPropertyChanged_tbGotFocus;
      tb.SelectionChanged -= SelectAllTextOnFocusPropertyChanged_tbSelectionChanged;
      // The flag starts as the current focus state. Enabling the behavior on an already focused
      // box therefore does not select all until the next focus.
      tb.SetValue(SelectAllTextOnFocusWasSelectedProperty, tb.IsFocused);

      if (e.NewValue as bool? != true) { return; }

      tb.GotFocus += SelectAllTextOnFocusPropertyChanged_tbGotFocus;
      tb.SelectionChanged += SelectAllTextOnFocusPropertyChanged_tbSelectionChanged;
    }

    private static void SelectAllTextOnFocusPropertyChanged_tbGotFocus(object sender, RoutedEventArgs e)
    {
      if (sender is not TextBox tb) { return; }
      // Example: a click that focuses the box leaves SelectionLength 0 for text of length 5, so
      // the flag is false. The caret change that follows then triggers select-all.
      tb.SetValue(SelectAllTextOnFocusWasSelectedProperty, tb.SelectionLength == tb.Text.Length);
    }

    private static void SelectAllTextOnFocusPropertyChanged_tbSelectionChanged(object sender, RoutedEventArgs e)
    {
      if (sender is not TextBox tb) { return; }

      // Read-only boxes snap back to full selection on every selection change, regardless of the
      // flag.
      if(tb.IsReadOnly)
      {
        if (tb.Text == null) { return; }
        if (tb.SelectionLength == tb.Text.Length) { return; }

        tb.SelectAll();
        return;
      }

      if ((bool)tb.GetValue(SelectAllTextOnFocusWasSelectedProperty)) { return; }

      // The flag is set before SelectAll because SelectAll raises SelectionChanged again, and the
      // flag makes that nested call return at once.
      tb.SetValue(SelectAllTextOnFocusWasSelectedProperty, true);
      tb.SelectAll();
    }

    public static readonly DependencyProperty DoubleClickOpensMailToProperty =
      DependencyProperty.RegisterAttached("DoubleClickOpensMailTo", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, DoubleClickOpensMailToPropertyChanged));

    public static readonly DependencyProperty EnterSubmitsValueProperty =
      DependencyProperty.RegisterAttached("EnterSubmitsValue", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, EnterSubmitsValuePropertyChanged));

    public static readonly DependencyProperty RemoteSelectorNavigationProperty =
      DependencyProperty.RegisterAttached("RemoteSelectorNavigation", typeof(NavigationInfo), typeof(NavigationInfo), new PropertyMetadata(RemoteSelectorNavigationPropertyChanged));

    public static readonly DependencyProperty SelectAllTextOnFocusProperty =
      DependencyProperty.RegisterAttached("SelectAllTextOnFocus", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, SelectAllTextOnFocusPropertyChanged));

    /// <summary>
    /// A private per-box flag that is true once select-all has been done for the current focus.
    /// </summary>
    private static readonly DependencyProperty SelectAllTextOnFocusWasSelectedProperty =
      DependencyProperty.RegisterAttached("SelectAllTextOnFocusWasSelected", typeof(bool), typeof(TextBoxHelper));
  }
}
