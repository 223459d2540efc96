namespace de.BrileTia.Metro
{
    /// <summary>
    /// Repräsentiert ein Reporter bzw. der Format für die Lokalisation. Je nach Library so kann diese dann mit einer
    /// eigenen Lokalisationsform unterstützt werden. Dadurch kann die OBVEVAN Library auch auf ein
    /// entsprechendes System gebunden werden!
    /// </summary>
    public interface IMetroStringReporter
    {
        /// <summary>
        /// Liest ein <see cref="string"/> zu dem zugehörigen Key der <see cref="MetroString"/> aus!
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string GetString(MetroString key);
    }
}
