/*
 * Tells whether the bound value could be held by the Type passed as the converter parameter.
 */
using System;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
  public class IsTypeConverter : LSValueConverter
  {
    public IsTypeConverter() : base() { }

    public static new readonly IsTypeConverter Instance = new IsTypeConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!(parameter is Type parameterType))
      {
        throw new ArgumentException($"ConverterParameter is not a {typeof(Type).FullName}!", nameof(parameter));
      }

      if (value == null)
      {
        // A null fits any reference type or Nullable<T>: typeof(int) gives false, while
        // typeof(int?) and typeof(string) give true.
        return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
      }

      // Derived types and implemented interfaces also count, so a List<int> matches
      // typeof(IEnumerable).
      return parameterType.IsAssignableFrom(value.GetType());
    }
  }
}
