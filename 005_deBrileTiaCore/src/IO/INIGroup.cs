/*
 * Holds the key/value pairs of one INI section. Keys are upper-cased on every lookup and write, so
 * callers may use any case, and enumeration yields the upper-cased keys. Values are whatever
 * INIReaderWriter parsed (int, double or string) or was given. Only code in the same assembly can
 * add values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace de.BrileTia.Core.IO
{
	public sealed class INIGroup : IEnumerable<KeyValuePair<string, object>>
	{
		internal Dictionary<string, object> internalDictionary = new Dictionary<string, object>();

		public int Count
		{
			get
			{
				return internalDictionary.Count;
			}
		}

		public string Name { get; private set; }

		/// <summary>
		/// A missing key returns null rather than throwing.
		/// </summary>
		public object this[string key]
		{
			get
			{
				key = key.ToUpper();
				if (!internalDictionary.ContainsKey(key))
					return null;

				return internalDictionary[key];
			}
		}

		/// <summary>
		/// The reader/writer that created the group.
		/// </summary>
		internal INIReaderWriter SourceReaderWriter { get; private set; }

		internal INIGroup(string groupName, INIReaderWriter sourceReaderWriter)
		{
			this.Name = groupName;
			this.SourceReaderWriter = sourceReaderWriter;
		}

		public bool ContainsKey(string key)
		{
			key = key.ToUpper();
			return internalDictionary.ContainsKey(key);
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return internalDictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return internalDictionary.GetEnumerator();
		}

		public T GetValue<T>(string key)
		{
			// A missing key gives default(T), for example 0 for int.
			return this.GetValue<T>(key, default(T));
		}

		public T GetValue<T>(string key, T defaultValue)
		{
			key = key.ToUpper();
			// INIReaderWriter.Save writes booleans as 1 or 0, which Read keeps as strings.
			if (typeof(T) == typeof(bool) && this[key] is string b && (b == "1" || b == "0"))
				return (T)(object)(b == "1");
			if (internalDictionary.ContainsKey(key))
				return (T)Convert.ChangeType(internalDictionary[key], typeof(T));

			return defaultValue;
		}

		public void RemoveKey(string key)
		{
			key = key.ToUpper();
			if (internalDictionary.ContainsKey(key))
			{
				internalDictionary.Remove(key);
			}
		}

		/// <summary>
		/// Used by INIReaderWriter both when parsing a file and when setting a value; an existing
		/// key is overwritten.
		/// </summary>
		internal void AddSetValue(string key, object value)
		{
			key = key.ToUpper();
			if (internalDictionary.ContainsKey(key))
			{
				internalDictionary[key] = value;
			}
			else
			{
				internalDictionary.Add(key, value);
			}
		}
	}
}
