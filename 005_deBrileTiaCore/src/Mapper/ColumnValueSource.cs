/*
 * Presents one row of named values through a single read-only interface: column names, access by
 * name or by position, enumeration of name–value pairs and typed lookup. The values come either
 * from an ADO.NET data record or from a string-keyed dictionary. The static Create methods and the
 * implicit conversions pick the wrapper, which keeps a reference to the source and reads from it
 * on every access instead of copying. For a data reader, values therefore reflect whichever row
 * the reader is on at the moment of access. TryGet converts a found value with ChangeType and
 * reports whether the column existed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace de.BrileTia.Core.Mapper
{
    /// <summary>
    /// A source of values for columns.
    /// </summary>
    public abstract class ColumnValueSource : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Gets the count of columns.
        /// </summary>
        public abstract int ColumnCount { get; }

        /// <summary>
        /// Gets the columns.
        /// </summary>
        public abstract IEnumerable<string> Columns { get; }

        /// <summary>
        /// Gets the value of the column with the passed name.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        public abstract object this[string columnName] { get; }

        /// <summary>
        /// Gets the value of the column with the passed index.
        /// </summary>
        /// <param name="columnIndex">The index of the column.</param>
        public abstract object this[int columnIndex] { get; }

        /// <summary>
        /// Returns a typed enumerator.
        /// </summary>
        public abstract IEnumerator<KeyValuePair<string, object>> GetEnumerator();

        /// <summary>
        /// Tries to retrive a value from the source.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The converted value.</param>
        /// <returns><see langword="true"/> if the column exists.</returns>
        public abstract bool TryGet<T>(string columnName, out T value);

        /// <summary>
        /// Returns an instance of this class that uses the data record as source.
        /// </summary>
        /// <param name="record">The data record.</param>
        public static ColumnValueSource Create(IDataRecord record)
        {
            // Neither Create overload checks for null, so a null source fails only on first
            // access.
            return new DataRecordColumnValueSource(record);
        }

        /// <summary>
        /// Returns an instance of this class that uses the dictionary as source.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public static ColumnValueSource Create(IDictionary<string, object> dictionary)
        {
            return new DictionaryColumnValueSource(dictionary);
        }
        
        /// <summary>
        /// Returns an instance of this class that uses the data record as source.
        /// </summary>
        /// <param name="record">The data record.</param>
        public static implicit operator ColumnValueSource(DbDataRecord record)
        {
            // DbDataRecord implements IDataRecord, so this picks the record overload of Create.
            return Create(record);
        }

        /// <summary>
        /// Returns an instance of this class that uses the data record as source.
        /// </summary>
        /// <param name="reader">The data reader.</param>
        public static implicit operator ColumnValueSource(DbDataReader reader)
        {
            // The reader itself is wrapped, not its current row, so reads after Read() has
            // advanced see the new row.
            return Create(reader);
        }

        /// <summary>
        /// Returns an instance of this class that uses the dictionary as source.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public static implicit operator ColumnValueSource(Dictionary<string, object> dictionary)
        {
            // Both dictionary types implement IDictionary<string, object>. The wrapper keeps that
            // same instance, so later changes to the dictionary show through.
            return Create(dictionary);
        }

        /// <summary>
        /// Returns an instance of this class that uses the dictionary as source.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public static implicit operator ColumnValueSource(ReadOnlyDictionary<string, object> dictionary)
        {
            return Create(dictionary);
        }

        /// <summary>
        /// Trys to get a value at a certain valume and returns <see langword="default"/>(T) when not available.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        public T TryGet<T>(string columnName)
        {
            // A missing column and a column whose converted value is the default look the same
            // here; use the out overload to tell them apart.
            if (TryGet<T>(columnName, out T value))
            {
                return value;
            }
            return default(T);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Provides an implementation of <see cref="ColumnValueSource"/> based on a data record.
    /// </summary>
    /// <seealso cref="de.BrileTia.Core.Mapper.ColumnValueSource" />
    public sealed class DataRecordColumnValueSource : ColumnValueSource
    {
        /// <summary>
        /// Enumerates over a <see cref="IDataRecord"/>.
        /// </summary>
        /// <seealso cref="IEnumerator{KeyValuePair}" />
        private class Enumerator : IEnumerator<KeyValuePair<string, object>>
        {
            private readonly IDataRecord record;
            /// <summary>
            /// Null before the first MoveNext and after Reset, which is what makes Current throw in
            /// that state.
            /// </summary>
            private KeyValuePair<string, object>? current;
            private int nextIndex;

            public Enumerator(IDataRecord record)
            {
                this.record = record;
                Reset();
            }

            public KeyValuePair<string, object> Current => current ?? throw new InvalidOperationException("Call MoveNext() first!");

            object IEnumerator.Current => Current;

            public void Dispose()
            {
                //nothing to release
            }

            public bool MoveNext()
            {
                // At the end, current is left unchanged, so Current still returns the last pair
                // after MoveNext has returned false.
                if (nextIndex >= record.FieldCount)
                {
                    return false;
                }
                // Name and value are read fresh from the record at each step, so for a reader they
                // come from its current row.
                var key = record.GetName(nextIndex);
                var value = record.GetValue(nextIndex);
                this.current = new KeyValuePair<string, object>(key, value);
                nextIndex++;
                return true;
            }

            public void Reset()
            {
                this.nextIndex = 0;
                current = null;
            }
        }

        private readonly IDataRecord record;
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="record">The data record.</param>
        public DataRecordColumnValueSource(IDataRecord record)
        {
            this.record = record;
        }

        /// <inheritdoc/>
        public override int ColumnCount => record.FieldCount;

        /// <inheritdoc/>
        public override IEnumerable<string> Columns
        {
            get
            {
                // FieldCount is read again at each step, and nothing runs until enumeration
                // starts.
                for (int i = 0; i < record.FieldCount; i++)
                {
                    yield return record.GetName(i);
                }
            }
        }

        /// <inheritdoc/>
        public override object this[string columnName] => record[columnName];

        /// <inheritdoc/>
        public override object this[int columnIndex] => record[columnIndex];

        /// <inheritdoc/>
        public override IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // Each call returns a new enumerator positioned before the first field.
            return new Enumerator(record);
        }

        /// <inheritdoc/>
        public override bool TryGet<T>(string columnName, out T value)
        {
            // The TryGetField extension does the lookup, asked to compare names case-insensitively
            // with the invariant culture.
            if (record.TryGetField(columnName, out object item, StringComparison.InvariantCultureIgnoreCase))
            {
                // Any exception from the ChangeType extension is not caught here, so a column that
                // exists but cannot be converted raises an exception instead of returning false.
                value = item.ChangeType<T>();
                return true;
            }
            value = default(T);
            return false;
        }
    }
    /// <summary>
    /// Provides an implementation of <see cref="ColumnValueSource"/> based on a <see cref="IDictionary{TKey, TValue}"/>.
    /// </summary>
    public sealed class DictionaryColumnValueSource : ColumnValueSource
    {
        private readonly IDictionary<string, object> dictionary;
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public DictionaryColumnValueSource(IDictionary<string, object> dictionary)
        {
            this.dictionary = dictionary;
        }

        /// <inheritdoc/>
        public override int ColumnCount => dictionary.Count;

        /// <inheritdoc/>
        public override IEnumerable<string> Columns => dictionary.Keys;

        /// <inheritdoc/>
        public override object this[string columnName] => dictionary[columnName];

        /// <inheritdoc/>
        public override object this[int columnIndex]
        {
            get
            {
                using (var iter = dictionary.Values.GetEnumerator())
                {
                    // Index n needs n + 1 MoveNext calls. For index 1, the loop advances at 1 and
                    // again at 0, stops at -1 and returns the second value. Positions follow the
                    // dictionary's own enumeration order, and running past the end throws
                    // IndexOutOfRangeException.
                    while (columnIndex-- >= 0)
                    {
                        if (!iter.MoveNext())
                        {
                            throw new IndexOutOfRangeException();
                        }
                    }
                    return iter.Current;
                }
            }
        }

        /// <inheritdoc/>
        public override IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // Pairs come straight from the dictionary, in its own order and without conversion.
            return dictionary.GetEnumerator();
        }

        /// <inheritdoc/>
        public override bool TryGet<T>(string columnName, out T value)
        {
            // Keys are compared with the dictionary's own comparer, so unlike the record wrapper
            // the name lookup may be case-sensitive.
            if (dictionary.TryGetValue(columnName, out object _value))
            {
                // When the key is found but its value cannot be converted, the exception from
                // ChangeType is not caught, so this throws instead of returning false.
                value = _value.ChangeType<T>();
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
