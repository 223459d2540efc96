/*
 * Defines the exception types of the library. InfomanException is the common base, and
 * ReadRecordException builds its message from the failing record index and, when given, the record
 * type's full name in parentheses. WrongTypeException keeps the offending and the expected type
 * and can assemble its message from them. PartNotSoldException carries the affected part. Those
 * two derive straight from Exception, so a catch for InfomanException does not catch them.
 */
using System;
using de.BrileTia.Infoman.DBA;

namespace de.BrileTia.Infoman
{
    /// <summary>
    /// Wrapper exception for all Infoman related exceptions
    /// </summary>
    [Serializable]
    public class InfomanException : Exception
    {
        /// <summary>
        /// <see cref="Exception.Exception()"/>
        /// </summary>
        public InfomanException() : base() { }

        /// <summary>
        /// <see cref="Exception.Exception(string)"/>
        /// </summary>
        /// <param name="message"><see cref="Exception.Exception(string)"/></param>
        public InfomanException(String message) : base(message) { }

        /// <summary>
        /// <see cref="Exception.Exception(string, Exception)"/>
        /// </summary>
        /// <param name="message"><see cref="Exception.Exception(string, Exception)"/></param>
        /// <param name="innerException"><see cref="Exception.Exception(string, Exception)"/></param>
        public InfomanException(String message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Wrapper exception for exceptions that occur while reading/writing DB
    /// </summary>
    [Serializable]
    public class ReadRecordException : InfomanException
    {
        /// <summary>
        /// Normal c-tor, used if <paramref name="recordType"/>.
        /// </summary>
        /// <param name="recordIndex">Index as counted in records, starting with 0 at the item after the header for normal DB, 0 at the item after the default entry for hash tables</param>
        /// <param name="recordType">Type of record</param> 
        /// <param name="innerException">Actual exception</param>
        public ReadRecordException(Int32 recordIndex, Type recordType, Exception innerException)
            : base(String.Format("Read of record {0} ({1}) failed!", recordIndex, recordType), innerException) { }

        /// <summary>
        /// No type provided
        /// </summary>
        /// <param name="recordIndex">Index as counted in records, starting with 0 at the item after the header for normal DB, 0 at the item after the default entry for hash tables</param>
        /// <param name="innerException">Actual exception</param>
        public ReadRecordException(Int32 recordIndex, Exception innerException)
            : base(String.Format("Read of record {0} failed!", recordIndex), innerException) { }

        /// <summary>
        /// No Inner exception provided
        /// </summary>
        /// <param name="recordIndex">Index as counted in records, starting with 0 at the item after the header for normal DB, 0 at the item after the default entry for hash tables</param>
        /// <param name="recordType">Type of record</param>
        public ReadRecordException(Int32 recordIndex, Type recordType)
            : this(recordIndex, recordType, null) { }

        /// <summary>
        /// Neither type nor inner exception provided
        /// </summary>
        /// <param name="recordIndex">Index as counted in records, starting with 0 at the item after the header for normal DB, 0 at the item after the default entry for hash tables</param>
        public ReadRecordException(Int32 recordIndex)
            : base(String.Format("Read of record {0} failed!", recordIndex)) { }
    }

    /// <summary>
    /// Something that was explicit does not match the expected type
    /// </summary>
    [Serializable]
    public class WrongTypeException : Exception
    {
        /// <summary>
        /// Type provided as argument
        /// </summary>
        public Type ActualType { get; private set; }

        /// <summary>
        /// Message of exception
        /// </summary>
        public override string Message
        {
            // The text built below is used only when no message was given; otherwise the
            // stored message is returned untouched.
            get
            {
                // Reads the message given to the constructor through the base class; the
                // constructors pass null to the base when the caller supplies only types.
                String me = base.Message;
                // Only null is replaced; an empty message is returned as it is.
                if (me == null || _NoMessage)
                {
                    // With both types known, for example Int32 and String, the message is
                    // "System.Int32 is not of type System.String!", since formatting a Type writes
                    // its full name.
                    if (ActualType != null && WantedType != null)
                        me = String.Format("{0} is not of type {1}!", ActualType, WantedType);
                    else
                    {
                        // With one type or none, the known parts are appended; only ActualType
                        // Int32 gives "Invalid type! Actual: System.Int32".
                        me = "Invalid type!";
                        if (ActualType != null)
                            me += " Actual: " + ActualType.FullName;
                        if (WantedType != null)
                            me += " Wanted: " + WantedType.FullName;
                    }
                }
                return me;
            }
        }

        /// <summary>
        /// Wanted type. May be null, ignore in that case.
        /// </summary>
        public Type WantedType { get; private set; }

        /// <summary>
        /// Full c-tor that takes both types
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="actual">Type provided as argument</param>
        /// <param name="wanted">Wanted type. May be null, ignore in that case.</param>
        public WrongTypeException(String message, Type actual, Type wanted)
            : base(message) { this.ActualType = actual; this.WantedType = wanted; this._NoMessage = message == null; }

        /// <summary>
        /// True when the constructor received no message
        /// </summary>
        private bool _NoMessage;

        /// <summary>
        /// Custom type, wanted type unknown
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="actual">Type provided as argument</param>
        public WrongTypeException(String message, Type actual)
            : this(message, actual, null) { }

        /// <summary>
        /// Determined type, message handled by system
        /// </summary>
        /// <param name="actual">Type provided as argument</param>
        /// <param name="wanted">Wanted type</param>
        public WrongTypeException(Type actual, Type wanted)
            : this(null, actual, wanted) { }

        /// <summary>
        /// Determined type and message
        /// </summary>
        public WrongTypeException()
            : this(null, null, null) { }

        /// <summary>
        /// Custom message, wanted and actual type unknown
        /// </summary>
        /// <param name="message"></param>
        public WrongTypeException(String message)
            : this(message, null, null) { }

        /// <summary>
        /// Custom type, message handled by system
        /// </summary>
        /// <param name="actual">Type provided as argument</param>
        public WrongTypeException(Type actual)
            : this(null, actual, null) { }
    }

    /// <summary>
    /// Exception thrown when trying to add a part to a non-sold article.
    /// </summary>
    [Serializable]
    public class PartNotSoldException : Exception
    {
        /// <summary>
        /// Message
        /// </summary>
        /// <param name="message">Message</param>
        public PartNotSoldException(String message) : base(message) { }

        /// <summary>
        /// Message with affected part
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="part">Affected part</param>
        public PartNotSoldException(String message, EINZELTEIL part) : base(message) { _Part = part; }

        /// <summary>
        /// Set only by the two-argument constructor and never changed afterwards; with the
        /// message-only constructor it keeps its default value.
        /// </summary>
        private EINZELTEIL _Part;
        /// <summary>
        /// The affected part
        /// </summary>
        public EINZELTEIL Part
        {
            // There is no setter, so the part cannot be replaced once the exception exists.
            get { return _Part; }
        }
    }
}
