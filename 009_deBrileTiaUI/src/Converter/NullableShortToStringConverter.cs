/*
 * Nullable short text converter; without a format parameter, values print as "G" would.
 */
using System;

namespace de.BrileTia.UI.Converter
{
  public sealed class NullableShortToStringConverter : NullableToStringConverterTryPaseBase<short, NullableShortToStringConverter>
  {
    protected override TryParseDelegate TryParse => short.TryParse;
  }
}
