/*
 * Closes IsValueConverter over long, so boxed longs are compared with its Value property.
 */
namespace de.BrileTia.UI.Converter
{
  public class IsLongValueConverter : IsValueConverter<long>
  {
    public IsLongValueConverter() { }
  }
}
