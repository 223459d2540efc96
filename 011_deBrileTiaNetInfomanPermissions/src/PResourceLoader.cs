using de.BrileTia.UI;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// The texts of this library, from src/Resources/Langs/Strings_&lt;culture&gt;.xaml (fallback de-de).
    /// </summary>
    static class PResourceLoader
    {
        sealed class Loader : DictionaryResourceLoaderBase<Loader>
        {
            public Loader() : base(typeof(Loader).Assembly, "/src/Resources/Langs/", "Strings_", null, "de-de")
            {
            }
        }

        public static string FindString(string key)
        {
            return Loader.Instance.FindString(key);
        }

        public static string FindString(string key, params object[] args)
        {
            return Loader.Instance.FindString(key, args);
        }
    }
}
