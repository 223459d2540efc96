using System.Windows;

namespace de.BrileTia.UI.Resources
{
    /// <summary>
    /// Supplies a library's text resources to the elements that show them.
    /// </summary>
    public interface IStringResourceLoader
    {
        /// <summary>
        /// Merges the text resources into the element's resources.
        /// </summary>
        void AddResourceStrings(FrameworkElement element);
    }
}
