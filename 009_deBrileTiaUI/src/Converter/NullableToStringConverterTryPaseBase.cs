/*
 * Replaces the default parsing with the type's own TryParse, accepting NumberStyles.Any in the
 * binding culture.
 */
using System;
using System.Globalization;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public abstract class NullableToStringConverterTryPaseBase<T, TConverterType> : NullableToStringConverterBase<T, TConverterType>
    where T : struct
    where TConverterType : NullableToStringConverterBase<T, TConverterType>, new()
  {
    public delegate bool TryParseDelegate(string str, NumberStyles style, IFormatProvider formatProvider, out T outret);
    protected abstract TryParseDelegate TryParse { get; }

    protected sealed override T? ConvertFromString(string str, string format, CultureInfo culture)
    {
      // NumberStyles.Any also accepts thousands separators and currency symbols, so "1,234" gives
      // 1234 under en-US. Unparsable or empty text gives null instead of throwing.
      if(TryParse(str, NumberStyles.Any, culture, out T outret) == true)
      {
        return outret;
      }

      return null;
    }
  }
}
