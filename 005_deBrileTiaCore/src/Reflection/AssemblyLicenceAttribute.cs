/*
 * Declares on an assembly that it is released under a licence whose full text is stored directly
 * in the attribute, so loading the text needs no I/O. The constructor rejects blank arguments, and
 * LoadLicence returns the stored text as an already completed task, which fits the asynchronous
 * contract it shares with the URL-based variant.
 */
using System;
using System.Threading.Tasks;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Provides information, that a certain assembly has been released under the given licence.
    /// </summary>
    public sealed class AssemblyLicenceAttribute : AssemblyLicenceAttributeBase
    {
        /// <summary>
        /// Creates a new instancce of the assembly licence attribute.
        /// </summary>
        /// <param name="licenceType">The type of the licence.</param>
        /// <param name="licenceContent">The content of the licence.</param>
        public AssemblyLicenceAttribute(string licenceType, string licenceContent)
        {
            // Whitespace-only values are rejected as well, yet both checks report an
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(licenceType))
            {
                throw new ArgumentNullException(nameof(licenceType));
            }
            if (string.IsNullOrWhiteSpace(licenceContent))
            {
                throw new ArgumentNullException(nameof(licenceContent));
            }
            LicenceType = licenceType;
            LicenceContent = licenceContent;
        }

        /// <summary>
        /// Gets the licence content.
        /// </summary>
        public string LicenceContent { get; }

        /// <summary>
        /// Gets the type of the licence.
        /// </summary>
        public override string LicenceType { get; }

        /// <summary>
        /// Gets the licence's text.
        /// </summary>
        public override Task<string> LoadLicence()
        {
            // Task.FromResult gives a task that has already completed, so awaiting callers
            // continue at once without waiting on any work.
            return Task.FromResult(LicenceContent);
        }
    }
}
