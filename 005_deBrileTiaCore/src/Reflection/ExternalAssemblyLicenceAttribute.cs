/*
 * Declares on an assembly that it uses an external library, pairing that library with a licence
 * type and a URL from which the licence text can be downloaded. The external assembly is
 * identified directly, through a type it contains, or by name only; exactly one of Assembly and
 * AssemblyName is set. Equals(Assembly) lets callers test a loaded assembly against the
 * declaration, comparing by identity when the assembly is known and by name otherwise.
 */
using System;
using System.Reflection;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Provides information, that a certain assembly uses an external library.
    /// </summary>
    /// <inheritdoc />
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExternalAssemblyLicenceAttribute : Attribute, IEquatable<Assembly>
    {
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="typeInAssembly">A type inside the external assembly.</param>
        /// <param name="licenceType">The type of the licence.</param>
        /// <param name="url">The URL of the licence.</param>
        public ExternalAssemblyLicenceAttribute(Type typeInAssembly, string licenceType, string url)
        {
            // The licence attribute is built first, so a blank licence type or URL throws before
            // the type argument is checked.
            LicenceAttribute = new AssemblyURLLicenceAttribute(licenceType, url);
            if (typeInAssembly == null)
            {
                throw new ArgumentNullException(nameof(typeInAssembly));
            }
            Assembly = typeInAssembly.Assembly;
        }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="assemblyName">The name of the external assembly.</param>
        /// <param name="licenceType">The type of the licence.</param>
        /// <param name="url">The URL of the licence.</param>
        public ExternalAssemblyLicenceAttribute(string assemblyName, string licenceType, string url)
        {
            LicenceAttribute = new AssemblyURLLicenceAttribute(licenceType, url);
            if (string.IsNullOrWhiteSpace(assemblyName))
            {
                throw new ArgumentNullException(nameof(assemblyName));
            }
            // Assembly stays null on this path, which makes Equals fall back to name matching.
            AssemblyName = assemblyName;
        }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="assembly">The external assembly.</param>
        /// <param name="licenceType">The type of the licence.</param>
        /// <param name="url">The URL of the licence.</param>
        public ExternalAssemblyLicenceAttribute(Assembly assembly, string licenceType, string url)
        {
            LicenceAttribute = new AssemblyURLLicenceAttribute(licenceType, url);
            Assembly = assembly ?? throw new ArgumentNullException(nameof(assembly));
        }

        /// <summary>
        /// Gets the assembly in which the external is used.
        /// </summary>
        public Assembly Assembly { get; }

        /// <summary>
        /// Gets the name of the assembly in which the external is used in case
        /// <see cref="Assembly"/> is null.
        /// </summary>
        public string AssemblyName { get; }

        /// <summary>
        /// Gets the licences assembly attributes.
        /// </summary>
        public AssemblyLicenceAttributeBase LicenceAttribute { get; }

        /// <inheritdoc />
        public bool Equals(Assembly other)
        {
            // A null assembly never matches.
            if (other == null)
            {
                return false;
            }
            // When the assembly is known, only that exact assembly matches, whatever its name.
            if (Assembly != null)
            {
                return Assembly.Equals(other);
            }

            var name = other.GetName();
            // Matching ignores case and succeeds on the simple name, on the full display name, or
            // on any simple name that starts with the given text. For example, AssemblyName "Foo"
            // matches assemblies named "foo", "Foo.Core" and "FooBar".
            return AssemblyName.Equals(name.Name, StringComparison.OrdinalIgnoreCase) ||
                AssemblyName.Equals(name.FullName, StringComparison.OrdinalIgnoreCase)||
                name.Name.StartsWith(AssemblyName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
