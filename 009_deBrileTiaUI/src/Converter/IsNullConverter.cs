/*
 * Reports whether the bound value is null, or, with IsNot set, whether it is not null.
 */
using System;
using System.Globalization;
using System.Windows;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public class IsNullConverter : LSValueConverter, IIsNot
  {
    public bool IsNot { get; set; }

    public IsNullConverter() : base() { }

    /// <summary>
    /// There are two shared instances: Instance gives true for null, and InstanceNotNull gives true
    /// for any non-null value.
    /// </summary>
    public static new readonly IsNullConverter Instance = new IsNullConverter();
    public static readonly IsNullConverter InstanceNotNull = new IsNullConverter { IsNot = true };

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var currentIsNull = (value == null);

      if (IsNot == true)
      {
        currentIsNull = !currentIsNull;
      }

      return currentIsNull;
    }
  }
}
