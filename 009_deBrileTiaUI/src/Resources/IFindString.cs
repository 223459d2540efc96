namespace de.BrileTia.UI.Resources
{
    /// <summary>
    /// Looks up a text resource by key.
    /// </summary>
    public interface IFindString
    {
        string FindString(string key);
        /// <summary>
        /// The text found is used as the format with <paramref name="param"/>.
        /// </summary>
        string FindString(string key, params object[] param);
    }
}
