using de.BrileTia.UI;

namespace de.BrileTia.Metro
{
    /// <summary>
    /// The texts of this library's windows, from /Resources/Langs/Strings_&lt;culture&gt;.xaml.
    /// </summary>
    public class StringResourceLoader : DictionaryResourceLoaderBase<StringResourceLoader>
    {
        public StringResourceLoader() : base(typeof(StringResourceLoader).Assembly, "/Resources/Langs/", "Strings_", null, "en-gb")
        {
        }
    }
}
