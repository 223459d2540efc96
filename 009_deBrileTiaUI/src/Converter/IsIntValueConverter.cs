/*
 * Closes IsValueConverter over int, so boxed ints are compared with its Value property.
 */
namespace de.BrileTia.UI.Converter
{
  public class IsIntValueConverter : IsValueConverter<int>
  {
    public IsIntValueConverter() { }
  }
}
