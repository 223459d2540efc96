/*
 * Converts a nullable struct to text and back, passing null through in both directions. Convert
 * and ConvertBack are sealed, so subclasses adjust only ConvertToString and ConvertFromString. A
 * string converter parameter serves as the format, and any other parameter becomes a null format.
 */
using System;
using System.Globalization;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public abstract class NullableToStringConverterBase<T, TConverterType> : LSValueConverter<TConverterType>
    where T : struct
    where TConverterType : NullableToStringConverterBase<T, TConverterType>, new()
  {
    public sealed override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
      {
        return null;
      }

      // A boxed T? arrives either as T or as null, so only values of other types reach this throw.
      if(!(value is T typedValue))
      {
        throw new ChangeTypeException(value, typeof(T), new ArgumentException(nameof(value)));
      }

      return ConvertToString(typedValue, parameter as string, culture);
    }

    public sealed override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if(value == null)
      {
        return null;
      }

      if(!(value is string stringValue))
      {
        throw new ChangeTypeException(value, typeof(string), new ArgumentException(nameof(value)));
      }

      return ConvertFromString(stringValue, parameter as string, culture);
    }

    protected virtual T? ConvertFromString(string str, string format, CultureInfo culture)
    {
      try
      {
        // Convert.ChangeType parses with the current thread culture rather than the culture
        // argument. Any failure returns null.
        return (T)System.Convert.ChangeType(str, typeof(T));
      }
      catch(Exception) { }

      return null;
    }

    protected virtual string ConvertToString(T val, string format, CultureInfo culture)
    {
      // IFormattable types receive the format and the binding culture, and a null format gives
      // their general form. Other structs fall back to ToString.
      if (val is IFormattable formatable)
      {
        return formatable.ToString(format, culture);
      }
      return val.ToString();
    }
  }
}
