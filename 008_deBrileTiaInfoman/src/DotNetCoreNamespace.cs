// Imported by Kunddba, Kundgruppedba and LieferantenDBA; nothing is used from it.
namespace de.BrileTia.DotNetCore
{
}
