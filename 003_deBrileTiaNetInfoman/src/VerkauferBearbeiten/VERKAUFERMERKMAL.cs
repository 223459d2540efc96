/*
 * Pairs a MERKMAL with an istAktiv flag; assigning the struct copies both fields.
 */
using de.BrileTia.Infoman.DBA;

namespace de.BrileTia.NetInfoman.VerkauferBearbeiten
{
    public struct VERKAUFERMERKMAL
    {
        public bool istAktiv;
        public MERKMAL merkmal;
    }
} //namespace de.BrileTia.NetInfoman.VerkauferBearbeiten
