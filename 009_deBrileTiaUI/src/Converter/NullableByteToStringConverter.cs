/*
 * Nullable byte text converter; parsing uses the byte.TryParse overload that takes NumberStyles
 * and a format provider.
 */
using System;

namespace de.BrileTia.UI.Converter
{
  public sealed class NullableByteToStringConverter : NullableToStringConverterTryPaseBase<byte, NullableByteToStringConverter>
  {
    protected override TryParseDelegate TryParse => byte.TryParse;
  }
}
