/*
 * Lets an implementer expose its ITypeInfo through the read-only Info property.
 */
namespace de.BrileTia.Core.Reflection {
    public interface IHaveTypeInfo {
        ITypeInfo Info { get; }
    }
}
