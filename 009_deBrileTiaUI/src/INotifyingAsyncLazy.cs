/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using System.Linq.Expressions;
using System.Collections.Concurrent;

namespace de.BrileTia.UI
{
  class INotifyingAsyncLazy
  {
    public INotifyingAsyncLazy()
    {
    }
  }
}
