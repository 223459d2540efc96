// Namespaces 003 imports without using a type of them; a namespace reaches another assembly only
// with a type in it.
namespace de.BrileTia.Infoman.Entities
{
    internal static class NamespaceMarker { }
}

namespace de.BrileTia.Infoman.Datei.ConfigLib
{
    internal static class NamespaceMarker { }
}

namespace de.BrileTia.Infoman.DBA.WPF.BaseWrapping
{
    internal static class NamespaceMarker { }
}
