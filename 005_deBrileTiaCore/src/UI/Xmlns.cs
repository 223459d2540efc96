/*
 * Holds the XML namespace string and the short prefix under which markup can reference this
 * library.
 */
namespace de.BrileTia.Core.UI {
    public static class Xmlns {

        /// <summary>
        /// Default XML Namespace.
        /// </summary>
        public const string XmlNamespace = "http://ui.vendor.example/winfx/xaml/";
        public const string XmlPrefix = "ls";

        private const byte Net45XmlDocClassRemarkDummyField = 0;
    }
}
