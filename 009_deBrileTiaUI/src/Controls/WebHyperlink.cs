using System;
using System.Diagnostics;
using System.Windows.Documents;

namespace de.BrileTia.UI.Controls {

    /// <summary>
    /// Simple Hyperlink that use http or https and do not open UWP Browser
    /// </summary>
    /// <seealso cref="System.Windows.Documents.Hyperlink" />
    public class WebHyperlink : Hyperlink {

        /// <summary>
        /// Event that appears when <see cref="System.Diagnostics.Process.Start()"/> fails.
        /// </summary>
        public event EventHandler<Exception> StartProcessFailed;

        /// <summary>
        /// Opens the <see cref="Hyperlink.NavigateUri"/> with the default application of the system.
        /// </summary>
        protected override void OnClick() {
            try {
                // The URI string is passed to the shell, which opens it with the system's default
                // handler for its scheme.
                Process.Start(NavigateUri.ToString());
            } catch (Exception e) {
                // Failures, including a null NavigateUri, are reported only through this event;
                // with no subscriber they are silently dropped.
                StartProcessFailed?.Invoke(this, e);
            }
        }
    }
}
