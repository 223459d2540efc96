using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace de.BrileTia.Core
{
	/// <summary>
	/// Represents a single parsed command.
	/// </summary>
	[DebuggerDisplay("{Key}, {Value}, {HasValue}")]
	public class CommandLineArgumentEntry
	{
		/// <inheritdoc cref="CommandLineArgumentEntry(string,string)"/>
		public CommandLineArgumentEntry(string key, string value)
		{
			this.Key = key;
			this.Value = value;
		}

		/// <inheritdoc cref="CommandLineArgumentEntry(string,string)"/>
		public CommandLineArgumentEntry()
		{
		}

		/// <summary>
		/// Checks whether <see cref="Key"/> is not <see langword="null"/>.
		/// </summary>
		public Boolean HasKey
		{
			get{
				return this.Key != null;
			}
		}
		/// <summary>
		/// Checks whether <see cref="Value"/> is not <see langword="null"/>.
		/// </summary>
		public Boolean HasValue
		{
			get{
				return this.Value != null;
			}
		}

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public string Key { get; set; }
		/// <summary>
		/// Gets or sets the value. This may not be encoded.
		/// </summary>
		public string Value { get; set; }

		/// <inheritdoc />
		public static implicit operator CommandLineArgumentEntry(KeyValuePair<string, string> keyValuePair)
		{
			return new CommandLineArgumentEntry { Key = keyValuePair.Key, Value = keyValuePair.Value };
		}

		/// <inheritdoc />
		public static implicit operator KeyValuePair<string, string>(CommandLineArgumentEntry entry)
		{
			return new KeyValuePair<string, string>(entry.Key, entry.Value);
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
			// The capacity of key plus value plus 4 covers '=' and two quotes with room to spare.
			var sb = new StringBuilder(((this.Key?.Length)??0)+((this.Value?.Length)??0) + 4);
			this.ToString(sb, style, options);
			return sb.ToString();
		}

		/// <inheritdoc cref="ToString(CommandLineArgumentStyle, CommandLineArgumentOptions)"/>
		public virtual void ToString(StringBuilder builder, CommandLineArgumentStyle style, CommandLineArgumentOptions options)
		{
			if (builder == null)
			{
				throw new ArgumentNullException(nameof(builder));
			}
			switch (style){
				case CommandLineArgumentStyle.Selritia:
					// The whole "key=value" is quoted, not the value alone, and quotes inside are
					// not escaped.
					var needQuotes =(this.HasKey && this.Key.ContainsWhiteSpace()) || (this.HasValue && this.Value.ContainsWhiteSpace());
					if (needQuotes)
					{
						builder.Append('\"');
					}
					if (this.HasKey)
					{
						builder.Append(this.Key);
						if (this.HasValue)
						{
							builder.Append('=');
						}
					}
					if (this.HasValue)
					{
						builder.Append(this.Value);
					}
					if (needQuotes)
					{
						builder.Append('\"');
					}
					break;
				case CommandLineArgumentStyle.POSIX:
					if (this.Key != null)
					{
						builder.Append('-');
						// One-character keys get "-" and longer keys get "--", e.g. "v" becomes -v
						// and "verbose" becomes --verbose.
						if (this.Key.Length > 1)
						{
							builder.Append('-');
						}
						builder.Append(this.Key);
						if (this.HasValue)
						{
							builder.Append(' ');
						}
					}
					if (this.HasValue)
					{
						var needQuotes2 = this.Value.ContainsWhiteSpace();
						if (needQuotes2)
						{
							builder.Append('\"');
						}
						builder.Append(this.Value);
						if (needQuotes2)
						{
							builder.Append('\"');
						}
					}
					break;
				default:
					throw new ArgumentException(paramName: nameof(style),message:null);
			}
		}

		/// <summary>
		/// Converts the <see cref="Value"/> to the specified type <typeparamref name="T"/>.
		/// </summary>
		public T ValueAs<T>()
		{
			if (typeof(T) == typeof(bool))
			{
				// A bool entry must be a bare flag; an entry that has a value cannot be read as
				// bool.
				if (HasValue)
				{
					throw new InvalidCastException("Entry has a Value and can not be used as a boolean!");
				}
				return (T) (Object) HasKey;
			}
			// Strings are returned without conversion, so a missing value gives null instead of a
			// conversion error.
			if(typeof(T) == typeof(String))
			{
				return (T)(Object) Value;
			}
			return this.Value.ChangeType<T>();
		}
	}
}
