/*
 * The stored delegate runs on every read of Dictionary, so a read sees the dictionary that its
 * source holds at that moment.
 */
using System;
using System.Windows;

namespace de.BrileTia.UI.Resources
{
    /// <summary>
    /// Stands for the resource dictionary of an element or application, so helpers can take
    /// either.
    /// </summary>
    public sealed class ResourceDictionaryProxy
    {
        private readonly Func<ResourceDictionary> getDictionary;

        public ResourceDictionaryProxy(Func<ResourceDictionary> getDictionary)
        {
            // A null delegate is rejected here, so Dictionary never invokes null.
            this.getDictionary = getDictionary ?? throw new ArgumentNullException(nameof(getDictionary));
        }

        public ResourceDictionary Dictionary => getDictionary();

        /// <summary>
        /// The lambda captures the element and not its Resources, so a later replaced dictionary is
        /// picked up; a null element fails only when Dictionary is read.
        /// </summary>
        public static implicit operator ResourceDictionaryProxy(FrameworkElement element) => new ResourceDictionaryProxy(() => element.Resources);

        public static implicit operator ResourceDictionaryProxy(Application application) => new ResourceDictionaryProxy(() => application.Resources);

        public static implicit operator ResourceDictionaryProxy(ResourceDictionary dictionary) => new ResourceDictionaryProxy(() => dictionary);
    }
}
