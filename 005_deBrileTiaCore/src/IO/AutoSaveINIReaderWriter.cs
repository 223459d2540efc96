/*
 * Keeps the base class's in-memory groups and also writes each new or changed value straight to
 * the same file through WindowsIniFile, so values set here reach the disk without a Save call.
 * Group and key are upper-cased first, and the file is written only when a key is added or its
 * value differs by Equals.
 */
using System;

namespace de.BrileTia.Core.IO
{
	public sealed class AutoSaveINIReaderWriter : INIReaderWriter
	{
		private WindowsIniFile winIniFile;

		public AutoSaveINIReaderWriter(string file) : this(file, false)
		{

		}

		public AutoSaveINIReaderWriter(string file, bool readoninit) : base(file, readoninit)
		{
			
			// Points at the same path that the base constructor opened as a stream; the two write
			// independently.
			winIniFile = new WindowsIniFile(file);
		}

		public override void AddSetValue(string group, string key, object value)
		{
			group = group.ToUpper();
			key = key.ToUpper();

			INIGroup currentGroup;
			bool r = false;
			if (!internalDictionary.ContainsKey(group))
			{
				currentGroup = new INIGroup(group, this);
				internalDictionary.Add(group, currentGroup);
			}
			else
			{
				currentGroup = internalDictionary[group];
			}

			if (currentGroup.internalDictionary.ContainsKey(key))
			{
				// Compares by object Equals, so a stored int 5 and a new string "5" count as
				// different and trigger a write.
				r = !Equals(currentGroup.internalDictionary[key], value);
				if (r)
				{
					currentGroup.internalDictionary[key] = value;
				}
			}
			else
			{
				currentGroup.internalDictionary.Add(key, value);
				r = true;
			}

			if (r)
			{
				// The value must not be null, because its ToString text is what gets written.
				winIniFile.WriteValue(group, key, value.ToString());
			}
		}
	}
}
