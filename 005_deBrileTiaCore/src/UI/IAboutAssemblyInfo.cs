using System;

namespace de.BrileTia.Core.UI
{
    /// <summary>
    /// One named entry describing an assembly (build info, licence).
    /// </summary>
    public interface IAboutAssemblyInfo : IComparable, IComparable<IAboutAssemblyInfo>, IValueReadOnly, IName
    {
    }

    /// <summary>
    /// Typed form of <see cref="IAboutAssemblyInfo"/>.
    /// </summary>
    public interface IAboutAssemblyInfo<out T> : IAboutAssemblyInfo, IValueReadOnly<T>
    {
    }
}
