/*
 * Nullable Money text converter; parsing goes through Money.TryParse, which fits the
 * TryParseDelegate signature.
 */
using System;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public sealed class NullableMoneyToStringConverter : NullableToStringConverterTryPaseBase<Money, NullableMoneyToStringConverter>
  {
    protected override TryParseDelegate TryParse => Money.TryParse;
  }
}
