/*
 * Nullable long text converter; without a format parameter, values print as "G" would.
 */
using System;

namespace de.BrileTia.UI.Converter
{
  public sealed class NullableLongToStringConverter : NullableToStringConverterTryPaseBase<long, NullableLongToStringConverter>
  {
    protected override TryParseDelegate TryParse => long.TryParse;
  }
}
