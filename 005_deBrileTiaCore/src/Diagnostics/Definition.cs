/*
 * Declares a read-only trace argument that also reports its Type, and single-bit trace level flags
 * whose All value combines all four levels.
 */
using System;

namespace de.BrileTia.Core.Diagnostics {
    interface IEnterExitTraceArgument: IValueReadOnly {
        global::System.Type Type { get; }
    }
    [Flags]
    public enum TraceFilterOptions {
        None = 0,
        Normal = 1 << 0,
        Information = 1 << 1,
        Warning = 1 << 2,
        Error = 1 << 3,
        All = TraceFilterOptions.Normal | TraceFilterOptions.Information | TraceFilterOptions.Warning | TraceFilterOptions.Error,
    }
}
