/*
 * Wraps each IProgress member in an extension that does nothing when the progress reference is
 * null, so callers can report through an optional reporter without their own checks. TryCancel
 * also requires CanCancel to be true, and TryIncrement returns Increment's result, or null when
 * there is no reporter.
 */
using System;

namespace de.BrileTia.Core.Interfaces
{
    public static class IProgressExtensions
    {
        public static void TryCancel(this IProgress progress)
        {
            if (progress != null && progress.CanCancel)
                progress.Cancel();
        }
        public static long? TryIncrement(this IProgress progress)
        {
            if (progress != null)
                return progress.Increment();
            return null;
        }
        public static void TrySetIsIndeterminate(this IProgress progress, bool isIndeterminate)
        { if (progress != null) progress.IsIndeterminate = isIndeterminate; }
        public static void TrySetMax(this IProgress progress, long max)
        { if (progress != null) progress.Max = max; }
        public static void TrySetMessage(this IProgress progress, string message)
        { if (progress != null) progress.Message = message; }
        public static void TrySetMin(this IProgress progress, long min)
        { if (progress != null) progress.Min = min; }
        public static void TrySetValue(this IProgress progress, long value)
        { if (progress != null) progress.Value = value; }
    }
}
