/*
 * Nullable int text converter; without a format parameter, values print as "G" would.
 */
using System;

namespace de.BrileTia.UI.Converter
{
  public sealed class NullableIntToStringConverter : NullableToStringConverterTryPaseBase<int, NullableIntToStringConverter>
  {
    protected override TryParseDelegate TryParse => int.TryParse;
  }
}
