using System;
using System.Collections.Generic;
using System.Text;
using de.BrileTia.Core.Mapper;

namespace de.BrileTia.Core
{
	/// <summary>
	/// Represents a Collection of <see cref="CommandLineArgumentEntry"/>
	/// </summary>
	public class CommandLineArgumentCollection : System.Collections.ObjectModel.Collection<CommandLineArgumentEntry>, IReadOnlyDictionary<string, CommandLineArgumentEntry>
	{
		/// <inheritdoc />
		public CommandLineArgumentCollection(IList<CommandLineArgumentEntry> list) : base(list)
		{
		}

		/// <inheritdoc />
		public CommandLineArgumentCollection()
		{
		}

		/// <summary>
		/// Gets all <see cref="CommandLineArgumentEntry.Key"/>s. Some keys might be empty.
		/// </summary>
		public IEnumerable<string> Keys
		{
			get{
				// Duplicate keys are yielded as often as they occur; entries are not deduplicated.
				using (var enu = this.GetEnumerator())
				{
					while (enu.MoveNext())
					{
						var value = enu.Current;
						yield return value.Key;
					}

				}
			}
		}
		/// <summary>
		/// Gets all <see cref="CommandLineArgumentEntry"/>s. Some objects might be empty.
		/// </summary>
		public IEnumerable<CommandLineArgumentEntry> Values
		{
			get{
				return this;
			}
		}
		/// <summary>
		/// Gets the <see cref="CommandLineArgumentEntry"/> for the specified key. 
		/// </summary>
		public CommandLineArgumentEntry this[string key]
		{
			get
			{
				return this.GetEntry(key);
			}
		}

		/// <summary>
		/// Adds a new <see cref="CommandLineArgumentEntry"/>
		/// </summary>
		public void Add(string key, string value)
		{
			base.Add(new CommandLineArgumentEntry(key, value));
		}
		/// <summary>
		/// Checks whether the <see cref="CommandLineArgumentEntry"/> with the speciefied <see cref="CommandLineArgumentEntry.Key"/> exists.
		/// </summary>
		public Boolean ContainsKey(string key)
		{
			return this.TryGetEntry(key) != null;
		}

		/// <inheritdoc cref="ValueAs{T}(string)"/>
		public T Get<T>(string key)
		{
			return this.ValueAs<T>(key);
		}

		/// <summary>
		/// Gets the entry with the specified <paramref name="key"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="key"/> is <see langword="null"/> or empty</exception>
		/// <exception cref="LSKeyNotFoundException">the key does not exist</exception>
		public CommandLineArgumentEntry Get(string key)
		{
			return this.GetEntry(key);
		}

		/// <summary>
		/// Maps this collection to a new mappable object 
		/// </summary>
		public T MapToObject<T>() where T : IMappable, new()
		{
			var obj = new T();
			this.MapToObject(obj);
			return obj;
		}

		/// <inheritdoc />
		public override string ToString()
		{
			return this.ToString(CommandLineArgumentStyle.Selritia, CommandLineArgumentOptions.None);
		}

		/// <summary>
		/// Joins the for the specified <see cref="CommandLineArgumentStyle"/> 
		/// </summary>
		public string ToString(CommandLineArgumentStyle style, CommandLineArgumentOptions options)
		{
			var sb = new StringBuilder(1024);
			this.ToString(sb, style, options);
			return sb.ToString();
		}

		/// <inheritdoc cref="ToString(CommandLineArgumentStyle, CommandLineArgumentOptions)"/>
		public void ToString(StringBuilder builder, CommandLineArgumentStyle style, CommandLineArgumentOptions options)
		{
			if (builder == null)
			{
				throw new ArgumentNullException(nameof(builder));
			}
			string separator;
			// The multi-line separator ends each line with " ^", the same caret that ParseRaw
			// treats as an escape.
			if (options.HasFlag(CommandLineArgumentOptions.MultiLine))
			{
				separator = " ^" + Environment.NewLine;
				if (options.HasFlag(CommandLineArgumentOptions.Indentations))
				{
					separator += '\t';
				}
			}
			else
			{
				separator = " ";
			}
			Text.JoinHelper.Join<CommandLineArgumentEntry>(this, () => builder.Append(separator), (e) => e.ToString(builder, style, options));
		}

		/// <inheritdoc cref="TryGetValue{T}"/>
		public Boolean TryGet(string key, out CommandLineArgumentEntry entry)
		{
			entry = TryGetEntry(key);
			return entry != null;
		}

		/// <inheritdoc cref="TryGetValue{T}"/>
		public Boolean TryGet<T>(string key, out T value)
		{
			return this.TryGetValue(key, out value);
		}

		/// <summary>
		/// Gets the value of the entry with the specified <paramref name="key"/> and returns <see langword="true"/> if the value exists.
		/// </summary>
		/// <typeparam name="T">
		/// <para>This method supports <see langword="bool"/> between it wought only test the existance.</para>
		/// </typeparam>
		/// <param name="key">Name of the <see cref="CommandLineArgumentEntry.Key"/></param>
		/// <param name="value">The result</param>
		public Boolean TryGetValue<T>(string key, out T value)
		{
			var entry = TryGetEntry(key);
			// For bool the result is whether the key exists, and it always returns true, even when
			// the key is missing.
			if (typeof(T) == typeof(bool))
			{
				value = (T)(object)(entry != null);
				return true;
			}
			if (entry == null)
			{
				value = default(T);
				return false;
			}

			// A key that is present but has no value counts as not found for non-bool types.
			if (!entry.HasValue)
			{
				value = default(T);
				return false;
			}
			value = entry.ValueAs<T>();
			return true;
		}

		/// <summary>
		/// Gets the value for the speified key.
		/// </summary>
		public string Value(string key)
		{
			return this.GetEntry(key).Value;
		}

		/// <inheritdoc cref="CommandLineArgumentEntry.ValueAs{T}"/>
		public T ValueAs<T>(string key)
		{
			return this.GetEntry(key).ValueAs<T>();
		}

		/// <inheritdoc cref="CommandLineArgumentEntry.ValueAs{T}"/>
		public T ValueAs<T>(string key, T defaultValue)
		{
			T value;
			// With bool, TryGetValue always succeeds, so a missing key is checked separately to
			// return defaultValue.
			if (this.TryGetValue(key, out value) && (typeof(T) != typeof(bool) || this.ContainsKey(key)))
			{
				return value;
			}
			return defaultValue;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		IEnumerator<KeyValuePair<string, CommandLineArgumentEntry>> IEnumerable<KeyValuePair<string, CommandLineArgumentEntry>>.GetEnumerator()
		{
			using (var enu = this.GetEnumerator())
			{
				while (enu.MoveNext())
				{
					var value = enu.Current;
					yield return new KeyValuePair<string, CommandLineArgumentEntry>(value.Key, value);
				}

			}
		}

		/// <summary>
		/// Lookup here never throws for a missing key, but an empty or null key still throws
		/// ArgumentNullException.
		/// </summary>
		bool System.Collections.Generic.IReadOnlyDictionary<string, CommandLineArgumentEntry>.TryGetValue(string key, out CommandLineArgumentEntry value)
		{
			value = TryGetEntry(key);
			return value != null;
		}

		internal void MapToObject(IMappable mappableObj)
		{
			var dict = new Dictionary<String, Object>();
			foreach (var entry in this)
			{
				// When a key repeats, the first occurrence wins, matching the lookup order of
				// TryGetEntry.
				if (dict.ContainsKey(entry.Key))
				{
					continue;
				}
				Object value;
				if (entry.HasValue)
				{
					value = entry.Value;
				}
				else
				{
					// Entries without a value are mapped as true, so bare flags can bind to bool
					// settings.
					value = true;
				}
				dict.Add(entry.Key, value);
			}

			mappableObj.Map(dict);
		}

		private CommandLineArgumentEntry GetEntry(string key)
		{
			var result = TryGetEntry(key);
			if (result == null)
			{
				throw new LSKeyNotFoundException(key);
			}
			return result;
		}

		private CommandLineArgumentEntry TryGetEntry(string key)
		{
			// Empty keys are rejected even though parsing can create entries with empty keys, so
			// those entries can never be looked up.
			if (String.IsNullOrEmpty(key))
			{
				throw new ArgumentNullException(nameof(key));
			}
			// This is a linear scan with case-insensitive ordinal comparison, and it returns the
			// first match.
			foreach (var e in this)
			{
				if (e.Key.Equals(key, StringComparison.OrdinalIgnoreCase))
				{
					return e;
				}
			}
			return null;
		}
	}
}
