using System;
using System.Collections.Specialized;

namespace de.BrileTia.Registrierung
{
    /// <summary>
    /// The registration server's reply could not be used: not JSON, a key missing, or success=false.
    /// </summary>
    public class WebApiException : Exception
    {
        public WebApiException(string message, string url, NameValueCollection values, Exception innerException = null)
            : base(message, innerException)
        {
            Url = url;
            Values = values;
        }

        public string Url { get; }

        public NameValueCollection Values { get; }
    }
}
