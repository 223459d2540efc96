/*
 * Parses and formats delimited text. ReadNextCSVLine and SplitCSV both treat a quote at the start
 * of a cell as opening a quoted section, in which the separator is kept as text and a doubled
 * quote stands for one quote. The writing methods all end in WriteCSVRow and WriteEscaped, which
 * quote a cell only when it holds a line break, a quote or the separator. A separator of '\0' is
 * replaced by the settable DefaultSeparator before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using de.BrileTia.Core.Text;

namespace de.BrileTia.Core.IO
{
	/// <summary>
	/// Utility for csv files.
	/// </summary>
	public static class CSVUtility
	{
		/// <summary>
		/// Gets or sets the default separator. Legacy default is ;.
		/// </summary>
		public static char DefaultSeparator { get; set; } = ';';

		/// <summary>
		/// Use this constant to tell the csv-functions to use <see cref="DefaultSeparator"/>.
		/// </summary>
		public const char UseDefaultSeparator = '\0';

		/// <summary>
		/// Escapes a string, if it breaks the csv format.
		/// </summary>
		public static string Escape(string str, char separator)
		{
			return Escape(str, separator, false);
		}

		/// <summary>
		/// Escapes a string before it breaks the csv format.
		/// </summary>
		/// <param name="forceStartEndEscape">If set, the string will always be escaped (encosed in quotes).</param>
		public static string Escape(string str, char separator, bool forceStartEndEscape)
		{
			if (str == null)
				return null;

			SetSeperatorToDefaultIfUseDefaultSeperator(ref separator);

			// Reserves about a quarter extra for quotes and doubled quotes; for example, a 40-char
			// string gets capacity 50.
			StringBuilder stringBuilder = new StringBuilder(str.Length + str.Length / 4);
			using (StringWriter stringWriter = new StringWriter(stringBuilder))
			{
				// An empty string comes back empty even when forced, because WriteEscaped returns
				// before it writes any quotes.
				WriteEscaped(stringWriter, str, separator, forceStartEndEscape);
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Reads next line and splits it into cells.
		/// </summary>
		public static List<string> ReadNextCSVLine(TextReader reader, char separator)
		{
			SetSeperatorToDefaultIfUseDefaultSeperator(ref separator);

			List<string> cells = new List<string>();
			StringBuilder builder = new StringBuilder(1024);

			// Starts true so that a quote as the very first char opens a quoted cell; after that
			// it is true only right after a separator.
			bool isCompexToken = true;
			bool inQuotes = false;
			char c;
			string s;
			// An empty line yields a list holding one empty cell.
			while ((s = reader.ReadLine()) != null)
			{
				unsafe
				{
					// A pinned string is followed by a '\0' char, so reading one past the last
					// char at a trailing quote sees '\0', not a quote.
					fixed (char* p = s)
					{
						var pLine = p;
						char* pEnd = p + s.Length;
						while (pEnd > pLine)
						{
							c = *pLine;
							++pLine;

							if (c == '\"')
							{
								// For example, with ';' the line a;"b;c";d yields a, b;c and d.
								if (!inQuotes && isCompexToken)
								{
									inQuotes = true;
								}
								else if (*pLine == '\"')
								{
									builder.Append('\"');
									++pLine;
								}
								else if (!inQuotes)
								{
									builder.Append('\"');
								}
								else
								{
									inQuotes = false;
								}
							}
							else
							{
								// Any non-quote char clears the flag unless it is the separator,
								// so a quote in the middle of a cell is kept as text.
								isCompexToken = c == separator;

								if (c == separator && !inQuotes)
								{
									cells.Add(builder.ToString());
									builder.Clear();
								}
								else
								{
									builder.Append(c);
								}
							}
						}
					}
				}

				// An open quote at the end of the line means the cell continues, so a line break
				// is kept and the next line is read into the same record.
				if (inQuotes)
				{
					builder.AppendLine();
				}
				else
				{
					break;
				}
			}

			// If the input ends, even inside an open quote, null is returned and any cells read so
			// far are dropped.
			if (s == null)
			{
				return null;
			}

			// The last cell is always added, so "a;" gives "a" and an empty cell.
			cells.Add(builder.ToString());

			return cells;
		}

		/// <summary>
		/// Splits a string like a csv-file split cells.
		/// </summary>
		public static List<string> SplitCSV(string source, char separator)
		{
			SetSeperatorToDefaultIfUseDefaultSeperator(ref separator);

			var tokens = new List<string>();
			// The source must not be null. An empty source yields one empty token.
			var builder = new StringBuilder(source.Length / 2);

			bool isComplex = false;
			unsafe
			{
				fixed (char* p = source)
				{
					var pStart = p;
					var pEnd = p + source.Length;
					while (pEnd > pStart)
					{
						char c = *pStart;
						++pStart;

						if (c == '\"')
						{
							// A quote opens a quoted section only while the current cell is still
							// empty.
							if (!isComplex && builder.Length == 0)
							{
								isComplex = true;
							}
							else if (*pStart == '\"')
							{
								builder.Append('\"');
								++pStart;
							}
							else if (!isComplex)
							{
								builder.Append('\"');
							}
							else
							{
								isComplex = false;
							}
						}
						else if (c == separator && !isComplex)
						{
							tokens.Add(builder.ToString());
							builder.Clear();
						}
						else
						{
							builder.Append(c);
						}
					}

					// The trailing cell is always added, as in ReadNextCSVLine.
					tokens.Add(builder.ToString());
				}
			}

			return tokens;
		}

		public static string ToCSVLine(IEnumerable cells, char separator = UseDefaultSeparator)
		{
			return ToCSVLine(cells, null, separator);
		}

		public static string ToCSVLine(IEnumerable cells, Func<object, string> toString, char separator = UseDefaultSeparator)
		{
			StringBuilder builder = new StringBuilder();

			ToCSVLine(builder, cells, toString, separator);

			return builder.ToString();
		}

		public static void ToCSVLine(StringBuilder builder, IEnumerable cells, char separator = UseDefaultSeparator)
		{
			ToCSVLine(builder, cells, null, separator);
		}

		public static void ToCSVLine(StringBuilder builder, IEnumerable cells, Func<object, string> toString, char separator = UseDefaultSeparator)
		{
			if (builder == null)
			{
				throw new ArgumentNullException(nameof(builder));
			}

			var collection = cells as System.Collections.ICollection;
			if (collection != null)
			{
				// Reserves 512 chars per cell beyond the current capacity; for example, three
				// cells add 1536.
				builder.EnsureCapacity(builder.Capacity + collection.Count * 512);
			}

			// The StringWriter appends to whatever the builder already holds. No line break is
			// added here.
			using (StringWriter writer = new StringWriter(builder))
			{
				WriteCSVRow(writer, cells, toString, separator, false);
			}
		}

		[Obsolete("Ersetzt durch CSVUtility.WriteCSVRow(...)")]
		public static void WriteCSVLine(TextWriter writer, IEnumerable line, char separator)
		{
			// Unlike ToCSVLine, this always ends the row with a line break.
			WriteCSVRow(writer, line, null, separator, true);
		}

		public static void WriteCSVRow(TextWriter writer, IEnumerable cells, char separator = UseDefaultSeparator, bool appendLineBreak = true)
		{
			WriteCSVRow(writer, cells, null, separator, appendLineBreak);
		}

		public static void WriteCSVRow(TextWriter writer, IEnumerable cells, Func<object, string> toString, char separator = UseDefaultSeparator, bool appendLineBreak = true)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));

			if (cells == null)
				throw new ArgumentNullException(nameof(cells));

			SetSeperatorToDefaultIfUseDefaultSeperator(ref separator);
			// The first callback writes the separator, and the second writes one escaped cell.
			JoinHelper.Join(cells, () =>
			{
				writer.Write(separator);
			}, i =>
			{
				// A null cell becomes a null string, which WriteEscaped skips, leaving an empty
				// field between separators.
				string s = toString != null ? toString(i) : ((i != null) ? i.ToString() : null);
				WriteEscaped(writer, s, separator, false);
			});

			if (appendLineBreak)
			{
				writer.WriteLine();
			}
		}

		private static void SetSeperatorToDefaultIfUseDefaultSeperator(ref char separator)
		{
			if (separator == UseDefaultSeparator)
			{
				separator = DefaultSeparator;
			}
		}

		private static void WriteEscaped(TextWriter writer, string str, char separator, bool forceEscape)
		{
			// Null or empty text writes nothing, even when quoting is forced.
			if (string.IsNullOrEmpty(str))
				return;

			bool e;
			if (forceEscape)
				e = true;
			else if (string.IsNullOrEmpty(str))
				return;
			else
				e = (str.IndexOfAny(new char[] { '\r', '\n', '"', separator }) >= 0);

			if (!e)
			{
				writer.Write(str);
				return;
			}

			// For example, He said "hi" is written as "He said ""hi""".
			writer.Write('\"');
			for (int i = 0; i < str.Length; ++i)
			{
				var p = str[i];
				if (p == '\"')
				{
					writer.Write("\"\"");
				}
				else
				{
					writer.Write(p);
				}
			}
			writer.Write('\"');
		}
	}
}
