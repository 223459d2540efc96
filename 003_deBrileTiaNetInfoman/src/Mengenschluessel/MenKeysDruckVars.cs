/*
 * Declares an enumeration of eleven members whose values follow declaration order, running from
 * MM_NO at 0 to R_NUMBER at 10.
 */
namespace de.BrileTia.NetInfoman.Mengenschluessel
{
    public enum MenKeysDruckVars
    {
        MM_NO,
        MM_NUM,
        MM_KURZ,
        MM_LANG,
        MM_KALK,
        R_HTEXT,        
        R_FTEXT,
        R_HTITEL,
        R_DATUM,
        R_SEITE,
        R_NUMBER,
    }    
} //namespace de.BrileTia.NetInfoman.Mengenschluessel
