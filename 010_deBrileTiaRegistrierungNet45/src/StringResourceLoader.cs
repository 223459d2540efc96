/*
 * Loads this assembly's localized strings from Strings_ dictionaries under /Resources/Langs/, with
 * en-gb passed as the culture argument.
 */
using de.BrileTia.UI;

namespace de.BrileTia.Registrierung.Net45
{
    internal class StringResourceLoader : DictionaryResourceLoaderBase<StringResourceLoader>
    {
        public StringResourceLoader() : base(typeof(StringResourceLoader).Assembly, "/Resources/Langs/", "Strings_", null, "en-gb")
        {
        }
    }
}
