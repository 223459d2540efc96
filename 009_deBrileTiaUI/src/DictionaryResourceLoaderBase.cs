using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using de.BrileTia.UI.Resources;

namespace de.BrileTia.UI
{
    /// <summary>
    /// Loads a library's text dictionary for a culture, compiled from
    /// "&lt;path&gt;&lt;prefix&gt;&lt;culture&gt;.xaml" (e.g. "/Resources/Langs/Strings_de-de.xaml"):
    /// first the culture itself, then another region of its language, then the fallback culture.
    /// One shared instance per library is <see cref="Instance"/>.
    /// </summary>
    public abstract class DictionaryResourceLoaderBase<TSelf> : IStringResourceLoader, IFindString
        where TSelf : DictionaryResourceLoaderBase<TSelf>, new()
    {
        private static readonly Lazy<TSelf> instance = new Lazy<TSelf>(() => new TSelf());
        private readonly Lazy<ResourceDictionary> dictionary;

        /// <param name="culture">The culture to load; null for the current culture, the one the program sets (NetInfoman: lang=).</param>
        protected DictionaryResourceLoaderBase(Assembly assembly, string path, string filePrefix, CultureInfo culture, string fallbackCulture)
        {
            dictionary = new Lazy<ResourceDictionary>(() =>
            {
                string name = (culture ?? CultureInfo.CurrentCulture).Name.ToLowerInvariant();
                string start = (path.TrimStart('/') + filePrefix).ToLowerInvariant();
                string languagePattern = "^" + Regex.Escape(start + name.Split('-')[0]) + @"(-\w+)?\.baml$";

                return ResourceHelper.FindDictionary(assembly, (resFile, key) => key == start + name + ".baml")
                    ?? ResourceHelper.FindDictionary(assembly, (resFile, key) => Regex.IsMatch(key, languagePattern))
                    ?? ResourceHelper.FindDictionary(assembly, (resFile, key) => key == start + fallbackCulture?.ToLowerInvariant() + ".baml")
                    ?? new ResourceDictionary();
            });
        }

        public static TSelf Instance => instance.Value;

        public ResourceDictionary Dictionary => dictionary.Value;

        public void AddResourceStrings(FrameworkElement element)
        {
            element.Resources.MergedDictionaries.Add(Dictionary);
        }

        /// <summary>
        /// A missing key returns the key itself.
        /// </summary>
        public string FindString(string key)
        {
            return Dictionary.Contains(key) ? Dictionary[key]?.ToString() : key;
        }

        public string FindString(string key, params object[] param)
        {
            return string.Format(FindString(key), param);
        }
    }
}
