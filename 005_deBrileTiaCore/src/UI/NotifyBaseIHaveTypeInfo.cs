using de.BrileTia.Core.Reflection;

namespace de.BrileTia.Core.UI
{
    /// <summary>
    /// <see cref="NotifyBase"/> carrying the <see cref="TypeInfoAttribute"/> of its runtime class.
    /// </summary>
    public abstract class NotifyBaseIHaveTypeInfo : NotifyBase, IHaveTypeInfo
    {
        protected NotifyBaseIHaveTypeInfo(ErrorHandling errorHandling)
        {
            Info = TypeInfoAttribute.GetInfo(GetType(), errorHandling);
        }

        public ITypeInfo Info { get; }
    }
}
