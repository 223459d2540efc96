/*
 * Internal class with no members, holding no state or behaviour.
 */
namespace de.BrileTia.Infoman.DBA.Relays
{
    class RelayHelper
    {
    }
}
