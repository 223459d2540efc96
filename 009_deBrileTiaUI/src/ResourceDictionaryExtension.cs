/*
 * Checks recursively whether a resource dictionary, or any dictionary merged into it at any depth,
 * was loaded from a given Source URI.
 */
using System;
using System.Windows;

namespace de.BrileTia.UI
{
    public static class ResourceDictionaryExtension
    {
        public static bool ContainsSource(this ResourceDictionary rd, Uri source)
        {
            if (rd is null)
            {
                throw new ArgumentNullException();
            }
            // Uri equality compares values, so two separately created URIs for the same source
            // match. A null source matches a dictionary that has no Source.
            if (rd.Source == source)
            {
                return true;
            }
            if (rd.MergedDictionaries is null)
            {
                return false;
            }
            foreach (ResourceDictionary containedDictionary in rd.MergedDictionaries)
            {
                if (containedDictionary.ContainsSource(source))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
