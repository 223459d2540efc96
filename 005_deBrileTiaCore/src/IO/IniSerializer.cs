/*
 * Maps the properties of T whose types derive from IniSerializerGroup to INI sections. Serialize
 * writes a [name] header for each such property and lets the group write its lines. Deserialize
 * creates T, and for each header that matches a section name, creates the group, lets it read
 * lines up to the next header, then assigns it. Section names are matched case-sensitively.
 */
using de.BrileTia.Core.Reflection;
using System;
using System.Collections.Generic;
using System.IO;

namespace de.BrileTia.Core.IO
{
	public class IniSerializer<T> where T : class
	{
		public T Deserialize(Stream s)
		{
			var newObj = Activator.CreateInstance<T>();

			var groups = GetGroups(typeof(T));
			StreamReader reader = new StreamReader(s);
			// Lines outside known sections are read and skipped one at a time.
			while (reader.Peek() > 0)
			{
				var currentLine = reader.ReadLine().Trim();

				if (currentLine.StartsWith("[") && currentLine.EndsWith("]"))
				{
					// Removes every bracket, so the text between them is the section name.
					var group = currentLine.Replace("[", "").Replace("]", "");
					if (groups.ContainsKey(group))
					{
						var prop = groups[group];
						// The group type needs a public parameterless constructor.
						var obj = (IniSerializerGroup)Activator.CreateInstance(prop.PropertyType);
						obj.Deserialize(reader);
						prop.SetValue(newObj, obj);
					}
				}
			}

			return newObj;
		}

		public void Serialize(Stream s, T obj)
		{
			var groups = GetGroups(typeof(T));

			var writer = new StreamWriter(s);
			foreach (var group in groups)
			{
				writer.WriteLine("[" + group.Key + "]");
				var objGroup = (IniSerializerGroup)group.Value.GetValue(obj);
				// A null group writes only its header and a blank line.
				if (objGroup != null)
					objGroup.Serialize(writer);

				writer.WriteLine();
			}

			// The writer is flushed but not disposed, leaving the caller's stream open.
			writer.Flush();
		}

		private Dictionary<string, System.Reflection.PropertyInfo> GetGroups(Type t)
		{
			var groups = new Dictionary<string, System.Reflection.PropertyInfo>();
			foreach (var v in t.GetProperties())
			{
				if (v.PropertyType.IsSubclassOf(typeof(IniSerializerGroup)) && v.CanRead && v.CanWrite)
				{
					var name = v.Name;
					if (System.Attribute.IsDefined(v, typeof(IniGroupNameAttribute)))
					{
						name = ((IniGroupNameAttribute)System.Attribute.GetCustomAttribute(v, typeof(IniGroupNameAttribute))).Name;
					}

					// Two properties mapped to the same name make Add throw.
					groups.Add(name, v);
				}
			}

			return groups;
		}
	}
}
