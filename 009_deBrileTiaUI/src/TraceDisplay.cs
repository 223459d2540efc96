using System.Diagnostics;
using System.Linq;

namespace de.BrileTia.UI
{
    /// <summary>
    /// Shows the changes of view models in the program's trace, while a trace is being written
    /// (a listener besides the default one is registered, e.g. NetInfoman's "trace" argument).
    /// </summary>
    public static class TraceDisplay
    {
        public static bool IsOpen
        {
            get { return Trace.Listeners.Cast<TraceListener>().Any(l => !(l is DefaultTraceListener)); }
        }

        /// <summary>Writes "Type.Property = value" of a changed property of <paramref name="sender"/>.</summary>
        public static void WriteNotifyBaseIfOpen(object sender, string propertyName)
        {
            if (sender == null || !IsOpen)
                return;
            var property = string.IsNullOrEmpty(propertyName) ? null : sender.GetType().GetProperty(propertyName);
            object value = null;
            try
            {
                value = property?.GetIndexParameters().Length == 0 ? property.GetValue(sender) : null;
            }
            catch
            {
                // A getter that throws only leaves the value out of the line.
            }
            Trace.WriteLine(sender.GetType().Name + "." + propertyName + " = " + value);
        }
    }
}
