/*
 * Provides the shared base for licence attributes and allows at most one of them per assembly.
 * Each one appears as an about-box entry named "Licence" whose value is the licence type. Derived
 * classes supply the type and decide how the text is loaded. Entries sort first by entry name and
 * then, among licence entries only, by licence type.
 */
using de.BrileTia.Core.UI;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Describes assembly license attributes based on a minimal common interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = true)]
    public abstract class AssemblyLicenceAttributeBase : Attribute, IAboutAssemblyInfo
    {
        /// <summary>
        /// Gets the type of the licence.
        /// </summary>
        public abstract string LicenceType { get; }

        /// <summary>
        /// Loads the licence or license text.
        /// </summary>
        public abstract Task<string> LoadLicence();

        /// <summary>
        /// Returns the assembly information name.
        /// </summary>
        public string Name => "Licence";

        /// <summary>
        /// Returns the assembly information
        /// </summary>
        public object Value => LicenceType;

        /// <summary>
        /// Sorts to <see cref="IAboutAssemblyInfo"/>.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns>A value indicating the relative order of the objects.</returns>
        public int CompareTo(object obj)
        {
            return CompareTo(obj as IAboutAssemblyInfo);
        }

        /// <summary>
        /// Sorts to <see cref="IAboutAssemblyInfo"/>.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>A value indicating the relative order of the objects.</returns>
        public int CompareTo(IAboutAssemblyInfo other)
        {
            // A null argument sorts before this entry; through the object overload, any object that
            // is not an IAboutAssemblyInfo arrives here as null and is treated the same way.
            if (other == null)
            {
                return 1;
            }

            // String.CompareTo compares by the current culture, not ordinally.
            var value = Name.CompareTo(other.Name);
            if (value != 0)
            {
                return value;
            }

            // The licence type breaks the tie only when both entries are licences.
            if (other is AssemblyLicenceAttributeBase licence)
            {
                return LicenceType.CompareTo(licence.LicenceType);
            }

            // Any other entry that also happens to be named "Licence" compares equal.
            return 0;
        }
    }
}
