namespace de.BrileTia.Registrierung
{
    /// <summary>
    /// Result codes of a registration check. The server's registration reply carries one of these
    /// values as "status"; the message box shows the code in hex. The library itself (002) uses the
    /// German names at the end, which stand for the same codes as their 010 counterparts.
    /// </summary>
    public enum Status : uint
    {
        Init,
        OK,
        Registriert,
        Error_GerätAbgelaufen,
        Error_RegistrierungAbgelaufenLokale_ini_nichtErstellt,
        Error_KeinOnline,
        Error_RegistrierungGelöscht,
        Error_DatensatzUnvollständig,
        Error_WebFehler,
        Error_UnknownWebError,
        Error_Gerät_ungültig,
        Error_WebTimeout,
        Error_Negotiation,
        Error_SchlüsselnichtAkzeptiert,
        Error_SystemschlüsselUngültig,
        Error_Gerät_Inaktiv,
        Error_RegistrierungAbgelaufen,
        ValidationFehlgeschlagen,
        UnbekannterFehler,

        RegistrierungFreigegeben = OK,
        RegistrierungNichtFreigegeben = Registriert,
        LokaleIniNichtErstellt = Error_RegistrierungAbgelaufenLokale_ini_nichtErstellt,
        RegistrierungGeloescht = Error_RegistrierungGelöscht,
        WebFehler = Error_WebFehler,
        OhneInternetAbgelaufen = Error_RegistrierungAbgelaufen,
    }
}
