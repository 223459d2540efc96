/*
 * Compares the bound value with a configured Value of type T, with IsNot inverting the result.
 */
using System;
using System.Globalization;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public class IsValueConverter<T> : LSValueConverter, IIsNot
  {
    public bool IsNot { get; set; }
    public T Value { get; set; }

    public IsValueConverter() : base() { }

    public static readonly new IsValueConverter<T> Instance = new IsValueConverter<T>();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The boxed type must be T itself. With T int and Value 5, a boxed 5 is true but a boxed 5L
      // is false. Null is never T, so it gives false.
      var currentIsValue = (value is T && Value.Equals((T)value));

      if(IsNot == true)
      {
        currentIsValue = !currentIsValue;
      }

      return currentIsValue;
    }
  }
}
