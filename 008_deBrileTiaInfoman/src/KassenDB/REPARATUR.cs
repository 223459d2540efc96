namespace de.BrileTia.Infoman.KassenDB
{
    public enum REPARATUR_STATUS
    {
        NOCH_NICHT_ERFOLGT = 1,
        IN_ARBEIT = 2,
        FERTIG = 3,
        AUFGELOESST = 100
    }

    public enum REPARATURTYP
    {
        NBEZ_REPARATUR = 1,
        BEZ_REPARATUR,
        NBEZ_REKLAMATION,
        BEZ_REKLAMATION,
        NBEZ_KVORANSCHLAG,
        BEZ_KVORANSCHLAG,
        AN_REKLA_UEBERGEBEN
    }

    public enum REPARATUR_RUECKINFO : short
    {
        KEINE = 0,
        POST = 1,
        SMS = 2,
        ANRUF = 3,
        EMAIL = 4
    }
}
