using System;
using System.ComponentModel;
using System.Data;

namespace de.BrileTia.Core {
    /// <summary>
    /// Determines the type of filtering used against a BlackWhiteList.
    /// </summary>
    public enum BlacklistWhitelist {
        /// <summary>
        /// In a filtering procedure, items found in a BlackWhiteList of this type, are to be <b>excluded</b> from the set.
        /// </summary>
        Blacklist,
        /// <summary>
        /// In a filtering procedure, items found in a BlackWhiteList of this type, are to be <b>included within</b> the set.
        /// </summary>
        Whitelist
    }
    /// <summary>
    /// Kind of build information; each named kind carries a display description through its
    /// attribute.
    /// </summary>
    public enum BuildInfoType {
        Custom,
        [LSDescription("Build Date")]
        BuildDate,
        [LSDescription("Version")]
        BuildVersion,
        [LSDescription("Configuration")]
        BuildConfiguration,

    }
    /// <summary>
    /// Flags allowed for <see cref="CommandLineArgument"/>.
    /// </summary>
    /// <remarks>
    /// <i>Important notice: this does not affect the parsing, but only
    /// the <see cref="CommandLineArgument.Match"/>() method!</i>
    /// </remarks>
    [Flags]
    public enum CommandLineArgumentOptions {
        /// <summary>
        /// No extra leniency while matching.
        /// </summary>
        None = 0,
        /// <summary>
        /// If specified, is considered a correct match when the value parameter
        /// of <see cref="CommandLineArgument.Match"/> contains multiple lines,
        /// even if the <see cref="CommandLineArgument.DefinitionValue"/> does not
        /// mention newlines.
        /// </summary>
        MultiLine = 1,
        /// <summary>
        /// If specified, is considered a correct match when the value parameter
        /// of <see cref="CommandLineArgument.Match"/> is additionally indented,
        /// even if the <see cref="CommandLineArgument.DefinitionValue"/> does not
        /// mention any indentations.
        /// </summary>
        Indentations = 2
    }
    /// <summary>
    /// Style used for parsing the command line arguments.
    /// </summary>
    public enum CommandLineArgumentStyle {
        /// <summary>
        /// Picks the argument syntax used for parsing the command line.
        /// </summary>
        Selritia,
        POSIX
    }
    /// <summary>
    /// Options for error handling in the process of casting a string value to a specific type.
    /// </summary>
    public enum ErrorHandling {
        /// <summary>
        /// If the conversion fails, an exception will be thrown.
        /// </summary>
        Throw,
        /// <summary>
        /// If the conversion fails, the default value of the respective type will be returned (e.g. 0 for integer)
        /// </summary>
        Default,
        /// <summary>
        /// If the conversion fails, <c>null</c> will be returned.
        /// </summary>
        /// <remarks>
        /// This option only make sense, when parsing to <c>Nullable&lt;T&gt;</c> types,
        /// which can actually hold the `null` value. Only use this option with a nullable type or a reference type!
        /// </remarks>
        Null,
        /// <summary>
        /// Failures are skipped.
        /// </summary>
        Ignore
    };
    #region Interfaces
    /// <summary>
    /// Provides an interface for cloning of the implementing object.
    /// </summary>
    /// <typeparam name="T">Type of the object to clone.</typeparam>
    public interface ICloneable<out T> : System.ICloneable {
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        new T Clone();
    }
    /// <summary>
    /// Provides an interface for object having a human readable description.
    /// </summary>
    public interface IDescription {
        /// <summary>
        /// Text intended for showing to users.
        /// </summary>
        string Description { get; }
    }
    /// <summary>
    /// Provides an interface for a detailed textual description of a specific exception type.
    /// </summary>
    public interface IDetailedExceptionInfo {
        /// <summary>
        /// Gets the type of exception described.
        /// </summary>
        Type ExceptionType { get; }
        /// <summary>
        /// Converts the given exception to a detailed string.
        /// </summary>
        string ExceptionToString(Exception ex);
    }
    /// <summary>
    /// Provides an interface for a value-type which has the ability to be empty.
    /// </summary>
    /// <remarks>
    /// This type of value is used a lot to display filter widgets, when more than one option
    /// should be allowed to be chosen simultaneously.
    /// <para>
    /// IHaveValue is the generic value type to display, providing the needed display information,
    /// such as a description or an image, while this interface is the base to determine whether or not
    /// to include this kind of element (the filter value exists, aka is selected).
    /// </para>
    /// </remarks>
    public interface IHaveValue {
        /// <summary>
        /// Gets a value indicating whether this contains an explicit value
        /// that was defined otherwise than a placeholder, which is used to store this kind
        /// of value, defined yet empty.
        /// </summary>
        bool HasValue { get; }
    }
    /// <summary>
    /// Provides an interface for object which provides an initialization mode.
    /// </summary>
    public interface IInit {
        /// <summary>
        /// Gets a value indicating whether the initialization mode has been enabled
        /// by invoking <see cref="BeginInit()"/>.
        /// </summary>
        bool IsInitializing { get; }
        /// <summary>
        /// Indicates that the initialization of the value has begun.
        /// </summary>
        /// <remarks>
        /// It is the programmer's responsability to dispose the returned object.
        /// It's recommended to have this return value wrapped within a using statement.
        /// </remarks>
        IDisposable BeginInit();
        /// <summary>
        /// Indicates that the initialization of the value has ended.
        /// </summary>
        void EndInit();
    }
    /// <summary>
    /// Provides an interface for <c>boolean</c>-value type objects, that have the ability to be inverted.
    /// </summary>
    public interface IIsNot {
        /// <summary>
        /// A control information, indicating wether the result of the
        /// respective object should be inverted when being converted to another
        /// type.
        /// </summary>
        bool IsNot { get; set; }
    }
    /// <summary>
    /// Provides an interface for an object with a name.
    /// </summary>
    public interface IName {
        /// <summary>
        /// Gets the name of the respective object.
        /// </summary>
        string Name { get; }
    }
    /// <summary>
    /// Provides an interface for counting tasks done in a total of tasks.
    /// </summary>
    public interface IProgress {
        /// <summary>
        /// Determines whether or not the current operation is allowed to be cancelled.
        /// </summary>
        bool CanCancel { get; set; }
        /// <summary>
        /// Determines whether or not the current operation has been canceled.
        /// </summary>
        bool IsCanceled { get; }
        /// <summary>
        /// Determines whether or not the total of tasks (<see cref="Max"/>) can be determined
        /// for the progress implemented by the current Runnable.
        /// </summary>
        /// <remarks>
        /// This property can also be set!
        /// </remarks>
        bool IsIndeterminate { get; set; }
        /// <summary>
        /// Gets the maximum value allowed.
        /// </summary>
        /// <remarks>
        /// This property can also be set!
        /// </remarks>
        long Max { get; set; }
        /// <summary>
        /// Gets the full description of the current progress.
        /// </summary>
        /// <remarks>
        /// This property can also be set!
        /// </remarks>
        string Message { get; set; }
        /// <summary>
        /// Gets the minimum value allowed.
        /// </summary>
        /// <remarks>
        /// This property can also be set!
        /// </remarks>
        long Min { get; set; }
        /// <summary>
        /// Gets the current value (completed tasks).
        /// </summary>
        /// <remarks>
        /// This property can also be set!
        /// </remarks>
        long Value { get; set; }
        /// <summary>
        /// Cancels the current operation, if possible.
        /// </summary>
        /// <remarks>
        /// To determine wheter or not the current operation has been
        /// canceled, check the <see cref="IsCanceled"/> property.
        /// </remarks>
        void Cancel();
        /// <summary>
        /// Increments the completed tasks count by one.
        /// </summary>
        /// <returns>The incremented value.</returns>
        long Increment();
    }
    /// <summary>
    /// Provides an interface to retrieve the name of a <see cref="DataTable"/>.
    /// </summary>
    public interface ITableName {
        /// <summary>
        /// Name of the data table the implementing object belongs to.
        /// </summary>
        string TableName { get; }
    }
    /// <summary>
    /// Provides an interface for generic object values.
    /// </summary>
    public interface IValue : IValueReadOnly {
        /// <summary>
        /// Gets or sets the contained value.
        /// </summary>
        new object Value { get; set; }
    }
    /// <summary>
    /// Provides an interface for generic readonly object values.
    /// </summary>
    public interface IValueReadOnly {
        /// <summary>
        /// Gets the contained readonly value.
        /// </summary>
        object Value { get; }
    }
    /// <summary>
    /// Provides an interface for generic readonly typed values.
    /// </summary>
    /// <typeparam name="T">Type of the contained readonly value.</typeparam>
    public interface IValueReadOnly<out T> : IValueReadOnly {
        /// <summary>
        /// Gets the contained readonly value.
        /// </summary>
        new T Value { get; }
    }
    /// <summary>
    /// Provides an interface for generic typed values.
    /// </summary>
    /// <typeparam name="T">Type of the contained value.</typeparam>
    public interface IValue<T> : IValue, IValueReadOnly<T> {
        /// <summary>
        /// Gets the contained value.
        /// </summary>
        new T Value { get; set; }
    }
    #endregion

    #region Delegates
    /// <summary>
    /// Represents the method that will handle an event when the event provides no data.
    /// </summary>
    /// <typeparam name="TSource">Type of the object who is raising the event.</typeparam>
    /// <param name="source">The object who is raising the event.</param>
    /// <param name="e">Data for the event.</param>
    public delegate void LSEventHandler<TSource>(TSource source, EventArgs e);
    /// <summary>
    /// Represents the method that will handle an event when the event provides data.
    /// </summary>
    /// <typeparam name="TSource">Type of the object who is raising the event.</typeparam>
    /// <typeparam name="TArg">The type of the event data generated by the event.</typeparam>
    public delegate void LSEventHandler<TSource, TArg>(TSource source, TArg e) where TArg : EventArgs;
    /// <summary>
    /// Represents the method that will handle a generic value event when the event provides data.
    /// </summary>
    /// <typeparam name="TSource">Type of the object who is raising the event.</typeparam>
    /// <typeparam name="TValue">Specifies the type of the value in the event data.</typeparam>
    /// <param name="source">The object who is raising the event.</param>
    /// <param name="e">A <see cref="LSGenericEventArgs{T}"/> that contains the event data.</param>
    public delegate void LSValueEventHandler<TSource, TValue>(TSource source, LSGenericEventArgs<TValue> e);
    #endregion
}
