/*
 * Nullable float text converter; parsing uses float.TryParse.
 */
using System;
using System.Globalization;

namespace de.BrileTia.UI.Converter
{
  public sealed class NullableFloatToStringConverter : NullableToStringConverterTryPaseBase<float, NullableFloatToStringConverter>
  {
    protected override TryParseDelegate TryParse => float.TryParse;

    protected override string ConvertToString(float val, string format, CultureInfo culture)
    {
      // Without a format, the fixed-point "F" format is used, so 3.14159f shows as "3.14" under
      // en-US.
      return base.ConvertToString(val, string.IsNullOrEmpty(format) ? "F" : format, culture);
    }
  }
}
