using System;
using System.Collections.Generic;
using System.Linq;

namespace de.BrileTia.Core.IO
{
	/// <summary>
	/// Stacks several INIReaderWriter instances ordered by descending priority. A value is read
	/// from or set in the first file that already contains its group and key, and a new key goes to
	/// the first file in the list. Nothing is saved here; each file must be saved on its own,
	/// unless it is an AutoSaveINIReaderWriter.
	/// </summary>
	public class MergedINIReaderWriter
	{
		public void Add(INIReaderWriter readerWriter)
		{
			// Appends at the end without comparing priorities, so it ranks after every earlier
			// entry.
			internalList.Add(new Entry(readerWriter, 0));
		}

		public void Add(INIReaderWriter readerWriter, int priority)
		{
			var e = new Entry(readerWriter, priority);
			if (internalList.Count == 0)
			{
				internalList.Add(e);
				return;
			}

			// Inserts before the first entry with a lower priority, so equal priorities keep
			// insertion order; for example, [5,0] plus 3 gives [5,3,0].
			for (int i = 0; i < internalList.Count; ++i)
			{
				if (internalList[i].Priority < priority)
				{
					internalList.Insert(i, e);
					return;
				}
			}

			internalList.Add(e);
		}

		public void AddSetValue(string group, string key, object value)
		{
			if (internalList.Count == 0)
				throw new InvalidOperationException("Add at least one file");

			var file = FindContainingReaderWriter(group, key);
			if (file == null)
				file = internalList[0].IniReaderWriter;

			file.AddSetValue(group, key, value);
		}

		public INIReaderWriter FindContainingReaderWriter(string group, string key)
		{
			for (int i = 0; i < internalList.Count; ++i)
			{
				if (internalList[i].IniReaderWriter.Contains(group, key))
					return internalList[i].IniReaderWriter;
			}

			return null;
		}

		private List<Entry> internalList = new List<Entry>();

		public T GetValue<T>(string group, string key)
		{
			return this.GetValue<T>(group, key, default(T));
		}

		public T GetValue<T>(string group, string key, T defaultValue)
		{
			return this.GetValue(group, key, defaultValue, false);
		}

		public T GetValue<T>(string group, string key, T defaultValue, bool emptyStringIsDefault)
		{
			if (internalList.Count == 0)
				throw new InvalidOperationException("Add at least one file");

			var file = FindContainingReaderWriter(group, key);
			if (file != null)
			{
				// Only the first containing file is asked, even if it yields the default for an
				// empty value.
				return file.GetValue(group, key, defaultValue, emptyStringIsDefault);
			}

			return defaultValue;
		}

		public void Remove(INIReaderWriter readerWriter)
		{
			for (int i = 0; i < internalList.Count; ++i)
			{
				// Matches by reference and removes only the first occurrence.
				if (internalList[i].IniReaderWriter == readerWriter)
				{
					internalList.RemoveAt(i);
					return;
				}
			}
		}

		private struct Entry
		{
			public Entry(INIReaderWriter readerWriter, int priority)
			{
				this.IniReaderWriter = readerWriter;
				this.Priority = priority;
			}

			public INIReaderWriter IniReaderWriter
			{
				get; private set;
			}

			public int Priority
			{
				get; private set;
			}
		}
	}
}
