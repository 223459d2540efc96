/*
 * Loads an INI stream into upper-cased groups of typed values, lets callers read and change them
 * in memory, and writes all groups back with Save. Read trims each line, tries it as a [GROUP]
 * header first and otherwise as a KEY=value line in the current group. Lines before the first
 * valid header are ignored. Save rewrites the stream from the in-memory groups only, so comments
 * and lines that failed to parse are not kept. The instance owns BaseStream and disposes it in
 * Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace de.BrileTia.Core.IO
{
	public class INIReaderWriter : IEnumerable<KeyValuePair<string, INIGroup>>, IDisposable
	{
		/// <summary>
		/// Names are checked after upper-casing, so lowercase letters pass, while spaces, dots and
		/// hyphens do not.
		/// </summary>
		private static string ValidNameChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_";

		public INIReaderWriter(string file) : this(file, false)
		{

		}

		/// <summary>
		/// OpenOrCreate makes a missing file exist as an empty one.
		/// </summary>
		public INIReaderWriter(string file, bool readoninit) : this(new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite), readoninit)
		{

		}

		protected Dictionary<string, INIGroup> internalDictionary = new Dictionary<string, INIGroup>();

		public INIReaderWriter(Stream stream) : this(stream, false)
		{

		}

		public INIReaderWriter(Stream stream, bool readoninit)
		{
			this.BaseStream = stream;

			// Without readoninit, the caller must call Read before values are available.
			if (readoninit)
				Read();
		}

		public Stream BaseStream { get; private set; }

		public int Count
		{
			get
			{
				return internalDictionary.Count;
			}
		}

		public INIGroup this[string name]
		{
			get
			{
				name = name.ToUpper();
				if (!internalDictionary.ContainsKey(name))
					return null;

				return internalDictionary[name];
			}
		}

		/// <summary>
		/// Changes memory only; Save must be called to persist them. The key is upper-cased by
		/// INIGroup.
		/// </summary>
		public virtual void AddSetValue(string group, string key, object value)
		{
			group = group.ToUpper();

			INIGroup currentGroup;
			if (!internalDictionary.ContainsKey(group))
			{
				currentGroup = new INIGroup(group, this);
				internalDictionary.Add(group, currentGroup);
			}
			else
			{
				currentGroup = internalDictionary[group];
			}

			currentGroup.AddSetValue(key, value);

		}

		public bool Contains(string group, string key)
		{
			group = group.ToUpper();
			key = key.ToUpper();

			if (!internalDictionary.ContainsKey(group))
				return false;

			return internalDictionary[group].internalDictionary.ContainsKey(key);
		}

		public bool ContainsGroup(string name)
		{
			name = name.ToUpper();
			return internalDictionary.ContainsKey(name);
		}

		public IEnumerator<KeyValuePair<string, INIGroup>> GetEnumerator()
		{
			return internalDictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public T GetValue<T>(string group, string key)
		{
			return this.GetValue<T>(group, key, default(T));
		}

		public T GetValue<T>(string group, string key, T defaultValue)
		{
			return this.GetValue<T>(group, key, defaultValue, false);
		}

		public T GetValue<T>(string group, string key, T defaultValue, bool emptyStringIsDefault)
		{
			group = group.ToUpper();
			object obj = null;
			if (internalDictionary.ContainsKey(group))
				obj = internalDictionary[group].GetValue<T>(key, defaultValue);

			// A missing group leaves obj null, giving the default. A missing key already came back
			// as defaultValue from INIGroup. With emptyStringIsDefault, a whitespace-only string
			// also yields the default.
			if (obj == null || (emptyStringIsDefault && obj is string && string.IsNullOrWhiteSpace(obj.ToString())))
				return defaultValue;

			// INIGroup.GetValue returned a T, so this unboxing cast matches.
			return (T)obj;
		}

		public void Read()
		{
			// The reader is not disposed, since that would close BaseStream. It reads from the
			// stream's current position, so a second Read without repositioning finds nothing.
			StreamReader reader = new StreamReader(BaseStream);

			INIGroup currentGroup = null;
			string line = null;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim();

				// Three chars is the shortest useful line, such as "[A]" or "A=1".
				if (line.Length >= 3)
				{
					bool r;
					// A failed header is tried as a property line. An invalid group name also sets
					// currentGroup to null, so the keys under it are dropped until the next valid
					// header.
					r = TryParseGroupLine(line, ref currentGroup);
					if (!r)
						TryParsePropertyLine(line, currentGroup);
				}
			}
		}

		public void Save()
		{
			// The writer is flushed but not disposed, so BaseStream stays open.
			StreamWriter writer = new StreamWriter(BaseStream);
			// Truncates first so that shorter output leaves none of the old bytes behind.
			BaseStream.SetLength(0);

			foreach (var group in internalDictionary)
			{
				writer.WriteLine("[" + group.Key + "]");

				foreach (var value in group.Value)
				{
					object v;
					// Booleans are written as 1 or 0, which INIGroup.GetValue<bool> maps back.
					if (value.Value is bool)
						v = ((bool)value.Value) ? 1 : 0;
					else
						v = value.Value;

					// A null value would throw here. Doubles are written in the current culture,
					// which TryFindTypeAndParse also accepts.
					writer.WriteLine(value.Key + "=" + v.ToString());
				}

				writer.WriteLine();
			}

			writer.Flush();
			BaseStream.Flush();
		}

		private bool IsValidName(string name)
		{
			unsafe
			{
				fixed (char* p = name, v = ValidNameChars)
				{
					// An empty name passes, because the loop never runs.
					for (int i = 0; i < name.Length; ++i)
					{
						char c = p[i];
						bool f = false;

						for (int j = 0; j < ValidNameChars.Length; ++j)
						{
							if (c == v[j])
							{
								f = true;
								break;
							}
						}

						if (!f) return false;
					}

					return true;
				}
			}
		}

		private object TryFindTypeAndParse(string line)
		{
			// Only text longer than one char with no '0' in it is tried as a number. For example,
			// "42" becomes int 42, "3.5" becomes double 3.5, while "7" and "10" stay strings.
			if (line.Length > 1 && line.IndexOf('0') == -1)
			{
				int i;
				if (int.TryParse(line, out i))
					return i;

				double d;
				// A dot always separates the decimals; other numbers are read in the current
				// culture, in which Save writes them.
				if (double.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out d) || double.TryParse(line, out d))
					return d;
			}

			return line;
		}

		private bool TryParseGroupLine(string line, ref INIGroup group)
		{
			line = line.ToUpper();

			unsafe
			{
				fixed (char* p = line)
				{
					// The line is already trimmed, so a header must begin with '['; text after ']'
					// is ignored, as in "[MAIN] x", which gives MAIN.
					int start = line.IndexOf('[');

					if (start < 0)
						return false;

					if (start > 0)
					{
						for (int i = 0; i < start; ++i)
						{
							if (p[i] != ' ')
							{
								return false;
							}
						}
					}

					start += 1;
					int end = line.IndexOf(']', start);

					// Rejects "[]" and a missing ']'. In those cases group is left unchanged, so
					// the previous group stays current.
					if (end <= start)
						return false;

					string groupName = line.Substring(start, end - start);

					if (IsValidName(groupName))
					{
						if (!internalDictionary.ContainsKey(groupName))
						{
							group = new INIGroup(groupName, this);
							internalDictionary.Add(groupName, group);
						}
						else
						{
							group = internalDictionary[groupName];
						}

						return true;
					}
					else
					{
						group = null;
						return false;
					}
				}
			}
		}

		private void TryParsePropertyLine(string line, INIGroup currentGroup)
		{
			if (currentGroup == null)
				return;

			// Splits at the first '=', so "KEY=a=b" stores "a=b". A repeated key overwrites the
			// earlier value.
			int start = line.IndexOf('=');

			if (start < 0)
				return;

			string name = line.Substring(0, start).Trim();
			name = name.ToUpper();
			if (IsValidName(name))
			{
				// The value is not trimmed at its start, so any space after '=' is kept.
				string value = line.Substring(start + 1);

				currentGroup.AddSetValue(name, TryFindTypeAndParse(value));
			}
		}

		private bool disposedValue;
		~INIReaderWriter()
		{
			// The finalizer passes false, so the stream is left alone; it is disposed only through
			// Dispose.
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		// IDisposable
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
					BaseStream.Dispose();
			}
			disposedValue = true;
		}
	}
}
