/*
 * Turns program arguments into a CommandLineArgumentCollection and answers lookups against the
 * process's own arguments. ParsedCommands builds that collection lazily through
 * PropertyHelper.LazyGetter from Environment.GetCommandLineArgs(), with _ParsedCommands as
 * backing. ContainsKey, Get, TryGet, TryGetValue, ValueAs and MapToObject all forward to it.
 * ParseArgs and ParseCommand handle arguments the shell has already split, while ParseRaw
 * tokenizes one raw line with quotes and '^' escapes. MappableToCommandLineString goes the other
 * way, formatting an IMappable's values as space-joined key=value text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using de.BrileTia.Core.Mapper;

namespace de.BrileTia.Core
{
	/// <summary>
	/// Helper class to handle Command Line
	/// </summary>
	public static class CommandLineArgument
	{
		/// <summary>
		/// Splits the application command line
		/// </summary>
		public static CommandLineArgumentCollection ParsedCommands => PropertyHelper.LazyGetter(ref _ParsedCommands, () => ParseArgs(Environment.GetCommandLineArgs()));

		/// <summary>
		/// Environment.GetCommandLineArgs() puts the program path first, so this collection's first
		/// entry normally has that path as its key and no value.
		/// </summary>
		private static CommandLineArgumentCollection _ParsedCommands;

		/// <summary>
		/// Combines the given arguments and returns the result.
		/// </summary>
		public static String CombineToRawCommandLine()
		{
			return ParsedCommands.ToString();
		}

		/// <summary>
		/// Combines the given arguments and returns the result.
		/// </summary>
		public static String CombineToRawCommandLine(params String[] args)
		{
			return ParseArgs(args).ToString();
		}

		/// <summary>
		/// Checks whether the <see cref="CommandLineArgumentEntry"/> with the speciefied <see cref="CommandLineArgumentEntry.Key"/> exists.
		/// </summary>
		public static Boolean ContainsKey(string key)
		{
			return ParsedCommands.ContainsKey(key);
		}

		/// <inheritdoc cref="CommandLineArgumentCollection.Get{T}"/>
		public static T Get<T>(string key)
		{
			return ParsedCommands.ValueAs<T>(key);
		}

		/// <inheritdoc cref="CommandLineArgumentCollection.Get"/>
		public static CommandLineArgumentEntry Get(string key)
		{
			return ParsedCommands.Get(key);
		}

		/// <summary>
		/// Converts an <see cref="Mapper.IMappable"/> to a command line string 
		/// </summary>
		public static string MappableToCommandLineString(Mapper.IMappable obj)
		{
			StringBuilder sb = new StringBuilder();
			// A true bool becomes a bare key used as a flag, and a false bool makes the formatter
			// return null. A string becomes the whole pair quoted with inner quotes escaped, so
			// key Name with value a"b gives "Name=a\"b". Any other value becomes key=value.
			sb.Join(" ", obj.GetValues(true), (item) =>
			{
				// A null value has no type, so it takes the non-bool, non-string path and yields
				// "Key=" with nothing after the '='.
				var type = item.Value?.GetType();
				if (type == typeof(bool))
				{
					if ((bool) item.Value == false)
					{
						return null;
					}
				}
				StringBuilder add = new StringBuilder();
				if (type == typeof(string))
				{
					// The opening quote goes before the key, so the whole key=value pair sits
					// inside one pair of quotes.
					add.Append('\"');
				}
				add.Append(item.Key);
				if (type != typeof(bool))
				{
					add.Append('=');
				}

				if (type == typeof(string))
				{
					string value = item.Value.ToString();
					for (int i = 0; i < value.Length; i++)
					{
						var c = value[i];
						if (c == '"')
						{
							add.Append("\\\"");
						}
						else
						{
							add.Append(c);
						}
					}
				}
				else if(type != typeof(bool)){
					add.Append(item.Value);
				}

				if (type == typeof(string))
				{
					add.Append('\"');
				}
				return add.ToString();
			});
			return sb.ToString();
		}

		/// <inheritdoc cref="CommandLineArgumentCollection.MapToObject{T}()"/>
		public static void MapToObject(Mapper.IMappable obj)
		{
			ParsedCommands.MapToObject(obj);
		}

		/// <inheritdoc cref="CommandLineArgumentCollection.MapToObject{T}()"/>
		public static T MapToObject<T>() where T : Mapper.IMappable, new()
		{
			return ParsedCommands.MapToObject<T>();
		}

		/// <summary>
		/// Parses the specified program arguments to a <see cref="CommandLineArgumentCollection"/>
		/// </summary>
		/// <param name="args">Args.</param>
		public static CommandLineArgumentCollection ParseArgs(params string[] args)
		{
			var list = new List<CommandLineArgumentEntry>();
			// A null array gives an empty collection instead of throwing.
			if (args == null)
				return new CommandLineArgumentCollection(list);
			for (int i = 0; i < args.Length; i++)
			{
				// Each element becomes exactly one entry, in order, and duplicate keys are kept.
				var entry = ParseCommand(args[i]);
				list.Add(entry);
			}
			return new CommandLineArgumentCollection(list);
		}

		/// <summary>
		/// Parses the specified arg to a <see cref="CommandLineArgumentEntry"/>
		/// </summary>
		public static CommandLineArgumentEntry ParseCommand(string arg)
		{
			StringBuilder key = new StringBuilder(arg.Length);
			StringBuilder value = new StringBuilder(arg.Length);
			// Only the first '=' splits key from value, so "a=b=c" gives key "a" and value "b=c".
			// "flag" leaves Value null (HasValue false), and "x=" gives an empty but present
			// value.
			bool currentReadSecond = false;
			for (int i = 0; i < arg.Length; i++)
			{
				var c = arg[i];
				if (currentReadSecond == false)
				{
					if (c == '=')
					{
						currentReadSecond = true;
					}
					else
					{
						key.Append(c);
					}
				}
				else
				{
					value.Append(c);
				}
			}
			CommandLineArgumentEntry entry = new CommandLineArgumentEntry
			{
				Key = key.ToString(),
			};
			if (currentReadSecond)
			{
				entry.Value = value.ToString();
			}
			return entry;
		}

		/// <summary>
		/// Parses a command line string
		/// </summary>
		public static CommandLineArgumentCollection ParseRaw(string line)
		{
			if (String.IsNullOrWhiteSpace(line))
			{
				// Blank input returns null, not an empty collection, so callers must check for it.
				return null;
			}
			var coll = new CommandLineArgumentCollection();
			CommandLineArgumentEntry currentEntry = null;
			bool currentIsQuoted = false;
			bool currentReadSecond = false;
			// The previous character is tracked for two purposes: a character after '^' is taken
			// literally, and a quote that reopens right after a closing quote adds a literal
			// quote.
			char lastChar = '\0';
			StringBuilder currentRaw = new StringBuilder(line.Length);
			for (int i = 0; i < line.Length; i++)
			{
				var c = line[i];
				switch (c)
				{
					case '^':
						// The '^' itself is never copied, and a '^' at the very end of the line is
						// dropped.
						lastChar = c;
						continue;
				}
				if (lastChar == '^')
				{
					currentRaw.Append(c);
					goto skip;
				}
				switch (c)
				{
					case '"':
						currentIsQuoted = currentIsQuoted == false;
						// Example: the input "a""b" opens, reads a, closes, then reopens with
						// lastChar '"' and appends a quote, giving a"b.
						if (currentIsQuoted && lastChar == '"')
						{
							currentRaw.Append('"');
						}
						break;
					default:
						// Unquoted whitespace ends a token. Consecutive spaces therefore add
						// entries with an empty key, since each space flushes the current, empty,
						// buffer.
						if (currentIsQuoted == false && Char.IsWhiteSpace(c))
						{
							if (currentReadSecond == false)
							{
								currentEntry = new CommandLineArgumentEntry
								{
									Key = currentRaw.ToString(),
								};
								coll.Add(currentEntry);
							}
							else
							{
								currentEntry.Value = currentRaw.ToString();
							}
							currentReadSecond = false;
							currentRaw.Clear();
						}
						else if (c == '=' && currentReadSecond == false)
						{
							currentEntry = new CommandLineArgumentEntry
							{
								Key = currentRaw.ToString(),
							};
							coll.Add(currentEntry);
							currentReadSecond = true;
							currentRaw.Clear();
						}
						else
						{
							currentRaw.Append(c);
						}
						break;
				}
			skip:
				lastChar = c;
			}
			if (currentIsQuoted)
			{
				// An unbalanced quote is rejected only after the whole line is scanned.
				throw new InvalidOperationException("Did no leave escaped section!");
			}
			// The last token is flushed here; a trailing space leaves it empty, so "a " yields
			// entries "a" and "".
			if (currentReadSecond)
			{
				currentEntry.Value = currentRaw.ToString();
			}
			else
			{
				var e = new CommandLineArgumentEntry
				{
					Key = currentRaw.ToString(),
				};
				coll.Add(e);
			}
			return coll;
		}

		/// <summary>
		/// Gets the value of the entry with the specified <paramref name="key"/> and returns <see langword="true"/> if the value exists.
		/// </summary>
		/// <param name="key">Name of the <see cref="CommandLineArgumentEntry.Key"/></param>
		/// <param name="entry">The result</param>
		public static Boolean TryGet(string key, out CommandLineArgumentEntry entry)
		{
			return ParsedCommands.TryGet(key, out entry);
		}

		/// <inheritdoc cref="CommandLineArgumentCollection.TryGetValue{T}"/>
		public static Boolean TryGet<T>(string key, out T value)
		{
			return ParsedCommands.TryGetValue(key, out value);
		}

		/// <inheritdoc cref="CommandLineArgumentCollection.TryGetValue{T}"/>
		public static Boolean TryGetValue<T>(string key, out T value)
		{
			return ParsedCommands.TryGetValue(key, out value);
		}

		/// <inheritdoc cref="CommandLineArgumentCollection.ValueAs{T}"/>
		public static T ValueAs<T>(string key)
		{
			return ParsedCommands.ValueAs<T>(key);
		}

		/// <inheritdoc cref="CommandLineArgumentCollection.ValueAs{T}(string, T)"/>
		public static T ValueAs<T>(string key, T defaultValue)
		{
			return ParsedCommands.ValueAs<T>(key, defaultValue);
		}
	}
}
