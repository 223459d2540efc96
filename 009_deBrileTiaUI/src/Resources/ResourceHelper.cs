using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace de.BrileTia.UI.Resources
{
    /// <summary>
    /// Finds compiled resources (the entries of an assembly's ".resources" parts, such as the BAML
    /// files in "Name.g.resources").
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Returns the contents of the entries that are streams and for which
        /// <paramref name="match"/>(resource file, entry name) is true.
        /// </summary>
        public static IEnumerable<Stream> GetResourceStreams(Assembly assembly, Func<string, string, bool> match)
        {
            return FindEntries(assembly, match).Select(e => e.Value).OfType<Stream>();
        }

        private static IEnumerable<DictionaryEntry> FindEntries(Assembly assembly, Func<string, string, bool> match)
        {
            foreach (string resFile in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".resources", StringComparison.OrdinalIgnoreCase)))
            {
                using (var reader = new ResourceReader(assembly.GetManifestResourceStream(resFile)))
                {
                    foreach (DictionaryEntry entry in reader)
                    {
                        if (match(resFile, (string)entry.Key))
                            yield return entry;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the first matching compiled dictionary (an entry "folder/name.baml" of the
        /// assembly's "Name.g.resources"); null when none matches.
        /// </summary>
        public static ResourceDictionary FindDictionary(Assembly assembly, Func<string, string, bool> match)
        {
            string name = FindEntries(assembly, match).Select(e => (string)e.Key).FirstOrDefault(n => n.EndsWith(".baml", StringComparison.OrdinalIgnoreCase));
            if (name == null)
                return null;

            string xamlName = name.Substring(0, name.Length - ".baml".Length) + ".xaml";
            return new ResourceDictionary { Source = new Uri("/" + assembly.GetName().Name + ";component/" + xamlName, UriKind.Relative) };
        }
    }
}
