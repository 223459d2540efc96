using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace de.BrileTia.Core.Diagnostics
{
    /// <summary>
    /// Static form of <see cref="TraceSourceExtensions"/>, writing to <see cref="Source"/>.
    /// </summary>
    public static class TraceHelper
    {
        public static TraceSource Source { get; } = new TraceSource("de.BrileTia");

        [Conditional("TRACE")]
        public static void Enter([CallerMemberName] string name = null, [CallerFilePath] string file = null, [CallerLineNumber] int line = 0)
        {
            Source.Enter(name, file, line);
        }

        [Conditional("TRACE")]
        public static void Enter(Dictionary<string, object> args, [CallerMemberName] string name = null, [CallerFilePath] string file = null, [CallerLineNumber] int line = 0)
        {
            Source.EnterArg(string.Join(", ", args.Select(a => a.Key + ": " + a.Value)), name, file, line);
        }

        [Conditional("TRACE")]
        public static void Exit([CallerMemberName] string name = null, [CallerFilePath] string file = null, [CallerLineNumber] int line = 0)
        {
            Source.Exit(name, file, line);
        }

        [Conditional("TRACE")]
        public static void ExitReturn(object returnValue, [CallerMemberName] string name = null, [CallerFilePath] string file = null, [CallerLineNumber] int line = 0)
        {
            Source.ExitReturn(returnValue, null, name, file, line);
        }

        public static void TraceInformation(string message)
        {
            Source.TraceInformation(message);
        }

        public static void TraceError(string message, [CallerMemberName] string name = null)
        {
            Source.TraceError(name + ": " + message);
        }
    }
}
