using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

using de.BrileTia.Core.Collection;
using de.BrileTia.Core.Extensions;


namespace de.BrileTia.Core.Diagnostics {
    /// <summary>
    /// Extension methods that write method entry, exit and error records to a TraceSource. Entry
    /// and exit records are written at Verbose level with event id 0. Caller name, file and line
    /// are filled in by the compiler at each call site.
    /// </summary>
    public static class TraceSourceExtensions {

        /// <summary>
        ///  method call entry - No Area arguments
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="callerMemberName">Member/method/property name of the caller (auto-filled)</param>
        /// <param name="callerFilePath">File path at compile time of the caller (auto-filled)</param>
        /// <param name="callerLineNumber">Line number of call in the source file of the caller (auto-filled)</param>
        [Conditional("TRACE")]
        public static void Enter(this TraceSource source,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber);
        }

        /// <summary>
        /// Because of the Conditional("TRACE") attribute, the compiler removes calls to this
        /// method, including the evaluation of their arguments, when TRACE is not defined. The same
        /// applies to every overload below.
        /// </summary>
        [Conditional("TRACE")]
        public static void EnterArg<P0>(this TraceSource source,
            P0 p0,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            // Each argument is wrapped in a typed EnterExitTraceArgument<P> rather than cast to
            // object, so the argument array has a common element type without making the
            // parameters object.
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0),
                });
        }

        [Conditional("TRACE")]
        public static void EnterArg<P0, P1>(this TraceSource source,
            P0 p0, P1 p1,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0), ToArg(p1),
                });
        }

        [Conditional("TRACE")]
        public static void EnterArg<P0, P1, P2>(this TraceSource source,
            P0 p0, P1 p1, P2 p2,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0), ToArg(p1), ToArg(p2),
                });
        }

        [Conditional("TRACE")]
        public static void EnterArg<P0, P1, P2, P3>(this TraceSource source,
            P0 p0, P1 p1, P2 p2, P3 p3,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0), ToArg(p1), ToArg(p2), ToArg(p3),
                });
        }

        [Conditional("TRACE")]
        public static void EnterArg<P0, P1, P2, P3, P4>(this TraceSource source,
            P0 p0, P1 p1, P2 p2, P3 p3, P4 p4,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0), ToArg(p1), ToArg(p2), ToArg(p3), ToArg(p4),
                });
        }

        [Conditional("TRACE")]
        public static void EnterArg<P0, P1, P2, P3, P4, P5>(this TraceSource source,
            P0 p0, P1 p1, P2 p2, P3 p3, P4 p4, P5 p5,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0), ToArg(p1), ToArg(p2), ToArg(p3), ToArg(p4), ToArg(p5),
                });
        }

        [Conditional("TRACE")]
        public static void EnterArg<P0, P1, P2, P3, P4, P5, P6>(this TraceSource source,
            P0 p0, P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0), ToArg(p1), ToArg(p2), ToArg(p3), ToArg(p4), ToArg(p5), ToArg(p6),
                });
        }

        [Conditional("TRACE")]
        public static void EnterArg<P0, P1, P2, P3, P4, P5, P6, P7>(this TraceSource source,
            P0 p0, P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0), ToArg(p1), ToArg(p2), ToArg(p3), ToArg(p4), ToArg(p5), ToArg(p6), ToArg(p7),
                });
        }

        [Conditional("TRACE")]
        public static void EnterArg<P0, P1, P2, P3, P4, P5, P6, P7, P8>(this TraceSource source,
            P0 p0, P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0), ToArg(p1), ToArg(p2), ToArg(p3), ToArg(p4), ToArg(p5), ToArg(p6), ToArg(p7), ToArg(p8),
                });
        }

        /// <summary>
        /// Ten arguments is the largest overload. A method with more parameters has to pass a
        /// subset or use Trace.
        /// </summary>
        [Conditional("TRACE")]
        public static void EnterArg<P0, P1, P2, P3, P4, P5, P6, P7, P8, P9>(this TraceSource source,
            P0 p0, P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8, P9 p9,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            InternalEnter(source,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber,
                args: new IEnterExitTraceArgument[] {
                    ToArg(p0), ToArg(p1), ToArg(p2), ToArg(p3), ToArg(p4), ToArg(p5), ToArg(p6), ToArg(p7), ToArg(p8), ToArg(p9),
                });
        }
        /// <summary>
        /// method call exit - No return value specified
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="callerMemberName">Member/method/property name of the caller (auto-filled)</param>
        /// <param name="callerFilePath">File path at compile time of the caller(auto-filled)</param>
        /// <param name="callerLineNumber">Line number of call in the source file of the caller (auto-filled)</param>
#pragma warning disable S1172 // Unused method parameters should be removed
        [Conditional("TRACE")]
        public static void Exit(this TraceSource source,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            // A null ret is passed so the record shows the member name with nothing after the
            // colon.
            InternalExit(source,
                ret: null, // unspecified return value
                message: null,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber);
        }
#pragma warning restore S1172 // Unused method parameters should be removed
        /// <summary>
        /// method call exit - No return value specified
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">Exit message, i.e. why a method exited earlier in the method</param>
        /// <param name="callerMemberName">Member/method/property name of the caller (auto-filled)</param>
        /// <param name="callerFilePath">File path at compile time of the caller(auto-filled)</param>
        /// <param name="callerLineNumber">Line number of call in the source file of the caller (auto-filled)</param>
#pragma warning disable S1172 // Unused method parameters should be removed
        [Conditional("TRACE")]
        public static void ExitMessage(this TraceSource source,
            string message,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            // The message argument is passed to InternalExit, which writes it into the record on
            // a line of its own.
            InternalExit(source,
                ret: null, // unspecified return value
                message: message,
                callerMemberName: callerMemberName,
                callerFilePath: callerFilePath,
                callerLineNumber: callerLineNumber);
        }
#pragma warning restore S1172 // Unused method parameters should be removed

        /// <summary>
        /// method call exit
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="returnValue">value the method is returning</param>
        /// <param name="message">Exit message, i.e. why a method exited earlier in the method</param>
        /// <param name="callerMemberName">Member/method/property name of the caller (auto-filled)</param>
        /// <param name="callerFilePath">File path at compile time of the caller(auto-filled)</param>
        /// <param name="callerLineNumber">Line number of call in the source file of the caller (auto-filled)</param>
        [Conditional("TRACE")]
        public static void ExitReturn<R>(this TraceSource source,
            R returnValue,
            string message = null,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0) {
            // The return value is wrapped the same way as entry arguments, so both use the same
            // formatting.
            InternalExit(source,
                    ret: ToArg(returnValue),
                    message: message,
                    callerMemberName: callerMemberName,
                    callerFilePath: callerFilePath,
                    callerLineNumber: callerLineNumber);
        }

        /// <summary>
        /// generic trace method
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="eventType">trace event type</param>
        /// <param name="message">trace message</param>
        public static void Trace(this TraceSource source, TraceEventType eventType, string message) {
            // With no explicit id, the record is written with event id 0, the same id that entry
            // and exit records use.
            source.Trace(
                eventType: eventType,
                id: 0,
                message: message);
        }

        /// <summary>
        /// generic trace method
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">trace message</param>
        /// <param name="eventType">trace event type</param>
        /// <param name="id">unique id for message type, use for easier search through log</param>
        public static void Trace(this TraceSource source, TraceEventType eventType, int id, string message) {
            // TraceEventType and the switch level decide whether the listener receives the event.
            // This method does not filter on its own.
            source.TraceEvent(eventType, id, message);
        }

        /// <summary>
        /// trace an critical event
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">critical event message</param>
        public static void TraceCritical(this TraceSource source, string message) {
            source.Trace(
                eventType: TraceEventType.Critical,
                message: message
                );
        }

        /// <summary>
        /// trace an critical event
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">critical event message</param>
        /// <param name="id">unique id for message type, use for easier search through log</param>
        public static void TraceCritical(this TraceSource source, int id, string message) {
            source.Trace(
                eventType: TraceEventType.Critical,
                id: id,
                message: message
                );
        }
        /// <summary>
        /// trace an critical event with an exception
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="exception">exception to trace</param>
        public static void TraceCritical(this TraceSource source, Exception exception) {
            // The exception is formatted with ToDetailedString. A null exception is passed
            // straight to that call, with no check here.
            TraceCritical(source, exception.ToDetailedString());
        }

        /// <summary>
        /// trace an critical event with an exception
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="exception">exception to trace</param>
        /// <param name="id">unique id for message type, use for easier search through log</param>
        public static void TraceCritical(this TraceSource source, int id, Exception exception) {
            TraceCritical(source, id, exception.ToDetailedString());
        }

        /// <summary>
        /// trace an critical event with an exception
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">critical event message</param>
        /// <param name="exception">exception to trace</param>
        /// <param name="id">unique id for message type, use for easier search through log</param>
        public static void TraceCritical(this TraceSource source, int id, string message, Exception exception) {
            // The message and the exception details are joined with a newline, so the exception
            // text starts on its own line in the log.
            source.TraceCritical(
                id,
                message + Environment.NewLine + exception.ToDetailedString());
        }

        /// <summary>
        /// trace an critical event with an exception
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">critical event message</param>
        /// <param name="exception">exception to trace</param>
        public static void TraceCritical(this TraceSource source, string message, Exception exception) {
            source.TraceCritical(
                message + Environment.NewLine + exception.ToDetailedString()
                );
        }


        /// <summary>
        /// trace an error event
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">error event message</param>
        public static void TraceError(this TraceSource source, string message) {
            source.Trace(
                eventType: TraceEventType.Error,
                message: message
                );
        }

        /// <summary>
        /// trace an error event
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">error event message</param>
        /// <param name="id">unique id for message type, use for easier search through log</param>
        public static void TraceError(this TraceSource source, int id, string message) {
            source.Trace(
                eventType: TraceEventType.Error,
                id: id,
                message: message
                );
        }

        /// <summary>
        /// trace an error event with an exception
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">error event message</param>
        /// <param name="exception">exception to trace</param>
        /// <param name="id">unique id for message type, use for easier search through log</param>
        public static void TraceError(this TraceSource source, int id, string message, Exception exception) {
            source.TraceError(
                id,
                message + Environment.NewLine + exception.ToDetailedString());
        }

        /// <summary>
        /// trace an error event with an exception
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">error event message</param>
        /// <param name="exception">exception to trace</param>
        public static void TraceError(this TraceSource source, string message, Exception exception) {
            source.TraceError(
                message + Environment.NewLine + exception.ToDetailedString()
                );
        }

        /// <summary>
        /// trace an error event with an exception
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="exception">exception to trace</param>
        public static void TraceError(this TraceSource source, Exception exception) {
            TraceError(source, exception.ToDetailedString());
        }
        /// <summary>
        /// trace an error event with an exception
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="exception">exception to trace</param>
        /// <param name="id">unique id for message type, use for easier search through log</param>
        public static void TraceError(this TraceSource source, int id, Exception exception) {
            TraceError(source, id, exception.ToDetailedString());
        }


        /// <summary>
        /// trace an verbose event
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">verbose event message</param>
        public static void TraceVerbose(this TraceSource source, string message) {
            source.Trace(
                eventType: TraceEventType.Verbose,
                message: message
                );
        }

        /// <summary>
        /// trace an verbose event
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">verbose event message</param>
        /// <param name="id">unique id for message type, use for easier search through log</param>
        public static void TraceVerbose(this TraceSource source, int id, string message) {
            source.Trace(
                eventType: TraceEventType.Verbose,
                id: id,
                message: message
                );
        }

        /// <summary>
        /// trace an warning event
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">warning event message</param>
        public static void TraceWarning(this TraceSource source, string message) {
            source.Trace(
                eventType: TraceEventType.Warning,
                message: message
                );
        }

        /// <summary>
        /// trace an warning event
        /// </summary>
        /// <param name="source">trace source this is an extension for</param>
        /// <param name="message">warning event message</param>
        /// <param name="id">unique id for message type, use for easier search through log</param>
        public static void TraceWarning(this TraceSource source, int id, string message) {
            source.Trace(
                eventType: TraceEventType.Warning,
                id: id,
                message: message
                );
        }

        /// <summary>
        /// wraps a value as trace argument for <see cref="EnterArg{P0, P1, P2, P3, P4, P5, P6, P7}"/>
        /// </summary>
        internal static EnterExitTraceArgument<P> ToArg<P>(P val) {
            // This is internal, so callers outside the assembly cannot build argument wrappers
            // themselves.
            return new EnterExitTraceArgument<P>(val);
        }

        /// <summary>
        /// internal implementation of tracing method entry
        /// </summary>
        /// <param name="source">trace source to trace to</param>
        /// <param name="callerMemberName">Member/method/property name of the caller (auto-filled)</param>
        /// <param name="callerFilePath">File path at compile time of the caller (auto-filled)</param>
        /// <param name="callerLineNumber">Line number of call in the source file of the caller (auto-filled)</param>
        /// <param name="args">arguments to the method call</param>
        private static void InternalEnter(
            TraceSource source,
            string callerMemberName,
            string callerFilePath,
            int callerLineNumber,
            params IEnterExitTraceArgument[] args) {
            // Checking the switch first skips the StringBuilder work and the argument formatting
            // when Verbose is filtered out. Listener filters are not considered here.
            if (!source.Switch.ShouldTrace(TraceEventType.Verbose)) {
                return; // don't generate string stuff if we don't trace
            }
            // callerMemberName must not be null here, because its Length is read. The compiler
            // fills it in automatically, but a caller that passes null explicitly gets an
            // exception. The capacity allows about 100 characters per argument: three arguments
            // with a 10-character name reserve 310 characters.
            var b = new StringBuilder(callerMemberName, callerMemberName.Length + args.Length * 100);
            b.Append('(');
            // Join is an extension method on StringBuilder that writes the arguments separated by
            // ", ". An empty args array produces "Name();".
            b.Join(", ", args);
            b.Append(");");

            // Zero is the default used when no line number was filled in, so the line is left out
            // in that case.
            if (callerLineNumber != 0) {
                b.AppendLine().Append("\tLine: ").Append(callerLineNumber);
            }

            if (!string.IsNullOrEmpty(callerFilePath)) {
                b.AppendLine().Append("\tFile: ").Append(callerFilePath);
            }

            source.TraceEvent(TraceEventType.Verbose, 0, b.ToString());
        }

        /// <summary>
        /// internal implementation of tracing method exit
        /// </summary>
        /// <param name="source">trace source to trace to</param>
        /// <param name="ret">argument with return value of the method</param>
        /// <param name="message">exit message</param>
        /// <param name="callerMemberName">Member/method/property name of the caller (auto-filled)</param>
        /// <param name="callerFilePath">File path at compile time of the caller (auto-filled)</param>
        /// <param name="callerLineNumber">Line number of call in the source file of the caller (auto-filled)</param>
        private static void InternalExit(TraceSource source,
            IEnterExitTraceArgument ret,
            string message,
            string callerMemberName,
            string callerFilePath,
            int callerLineNumber) {
            if (!source.Switch.ShouldTrace(TraceEventType.Verbose)) {
                return; // don't generate string stuff if we don't trace
            }
            // As in InternalEnter, callerMemberName is dereferenced, so it must not be null. The
            // record has the form "Name: value".
            var b = new StringBuilder(callerMemberName, callerMemberName.Length + 100);
            b.Append(": ").Append(ret);

            if (!string.IsNullOrEmpty(message)) {
                b.AppendLine().Append("\tMessage: ").Append(message);
            }


            if (callerLineNumber != 0) {
                b.AppendLine().Append("\tLine: ").Append(callerLineNumber);
            }

            if (!string.IsNullOrEmpty(callerFilePath)) {
                b.AppendLine().Append("\tFile: ").Append(callerFilePath);
            }

            source.TraceEvent(TraceEventType.Verbose, 0, b.ToString());
        }

    }
}
