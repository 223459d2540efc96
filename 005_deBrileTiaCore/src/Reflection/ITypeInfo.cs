namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Display name and description of a type.
    /// </summary>
    public interface ITypeInfo : IName, IDescription
    {
    }
}
