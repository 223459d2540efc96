/*
 * Declares an assembly licence whose text is stored at a web address and downloads that text on
 * demand. Blank type or URL arguments are rejected at construction. Each LoadLicence call creates
 * a new WebClient and returns the pending download task, which carries the response body as a
 * string.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace de.BrileTia.Core.Reflection
{
    /// <summary>
    /// Provides information, that a certain assembly has been released under the given licence
    /// which resides under a certain URL.
    /// </summary>
    public sealed class AssemblyURLLicenceAttribute : AssemblyLicenceAttributeBase
    {
        static AssemblyURLLicenceAttribute()
        {
            // The static constructor runs once, before the first instance is created. OR-ing adds
            // TLS 1.2 to the process-wide protocol set without removing protocols already enabled,
            // so every later HTTPS request in the process is affected.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Creates a new instancce of the assembly licence attribute.
        /// </summary>
        /// <param name="licenceType">The type of the licence.</param>
        /// <param name="licenceUrl">The URL of the licence.</param>
        public AssemblyURLLicenceAttribute(string licenceType, string licenceUrl)
        {
            if (string.IsNullOrWhiteSpace(licenceType))
            {
                throw new ArgumentNullException(nameof(licenceType));
            }
            if (string.IsNullOrWhiteSpace(licenceUrl))
            {
                throw new ArgumentNullException(nameof(licenceUrl));
            }
            LicenceType = licenceType;
            LicenceUrl = licenceUrl;
        }

        /// <summary>
        /// Gets the type of the licence, e.g. GPL 3.0 or Apache 2.0.
        /// </summary>
        public override string LicenceType { get; }

        /// <summary>
        /// Gets the licence's URL.
        /// </summary>
        public string LicenceUrl { get; }

        /// <summary>
        /// Gets the licence's text.
        /// </summary>
        public override Task<string> LoadLicence()
        {
            // A new client is created for each call, so separate loads share no client state.
            using (var client = new WebClient())
            {
                return client.DownloadStringTaskAsync(LicenceUrl);
            }
        }
    }
}
