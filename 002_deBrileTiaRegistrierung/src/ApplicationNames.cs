/*
 * Application names kept as string constants. Passed as the software name, such a value is used in
 * the registry key path, in the settings directory and in the local file name.
 */
namespace de.BrileTia.Registrierung
{
    public class ApplicationNames
    {
        public const string INFOCASH = "INFOCASH Kassensystem";
        public const string INFOMAN = "INFOMAN Managementsystem";
        public const string INFOSERVER = "INFOSERVER";
        public const string INFOMOBILESERVER = "INFOMOBILE Server";
        public const string RENTAL = "LSRENTAL Leihsystem";
        public const string TAZ = "LSTAZ Arbeitszeitabrechnung";

        [System.Obsolete("Nur zum Testen der Registrierung")]
        public const string TESTAPP = "REGTESTAPP";
    }
}
