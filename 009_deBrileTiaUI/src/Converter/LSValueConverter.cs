/*
 * Gives each converter type one static instance, through a type parameter that names the converter
 * itself.
 */
using System;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public abstract class LSValueConverter<TParentConverter> : LSValueConverter
    where TParentConverter : LSValueConverter<TParentConverter>, new()
  {
    /// <summary>
    /// Returns the shared Instance, not this object, whenever ProvideValue is called.
    /// </summary>
    public sealed override object ProvideValue(IServiceProvider serviceProvider)
    {
      return Instance;
    }

    public static new readonly TParentConverter Instance = new TParentConverter();
  }
}
