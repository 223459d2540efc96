/*
 * Looks up localized UI strings through the application object when it implements
 * IMetroStringReporter, and otherwise falls back to the enum key's name.
 */
using System.Diagnostics;
using System.Windows;

namespace de.BrileTia.Metro
{
    internal static class MetroStringReporter
    {
        public static string TryFindResourceString(MetroString key)
        {

            if (Application.Current is IMetroStringReporter IMSR)
            {
                {

                    var val = IMSR.GetString(key);
                    if (val != null)
                    {
                        return val;
                    }

                    Trace.TraceError("MetroStringReporter returned a empty string!");

                }

            }
            else
            {
                Trace.TraceError("Application class does not implement MetroStringReporter!");
            }

            // Reached when the application has no reporter or the reporter returned null;
            // MetroString.Ok, for example, then yields "Ok".
            return key.ToString();

        }
    }
}
