/*
 * Base class for one INI section. The constructor collects its public read/write properties by
 * exact name. Deserialize reads KEY=value lines until the next '[' and converts each value with
 * Convert.ChangeType into the matching property. Serialize writes each non-null property as
 * Name=value using Convert.ToString.
 */
using System.IO;
using System.Reflection;

namespace de.BrileTia.Core.IO
{
	public abstract class IniSerializerGroup
	{
		System.Collections.Generic.Dictionary<string, PropertyInfo> properties;
		public IniSerializerGroup()
		{
			LoadProperties();
		}

		internal void Deserialize(StreamReader s)
		{
			while (s.Peek() > 0)
			{
				// A section header is left unread in the reader for the caller; leading
				// whitespace is skipped since lines are trimmed anyway.
				var next = (char)s.Peek();
				if (next == '[')
					return;
				if (char.IsWhiteSpace(next))
				{
					s.Read();
					continue;
				}

				var line = s.ReadLine().Trim();

				var split = line.IndexOf('=');

				// Skips lines without '=' or with nothing before it.
				if (split <= 0)
					continue;

				// The name is not trimmed, so "Port = 80" looks up "Port " and matches nothing.
				var propname = line.Substring(0, split);
				if (properties.ContainsKey(propname))
				{
					var prop = properties[propname];
					if (prop.Name == propname)
					{
						var strValue = line.Substring(split + 1);
						var value = System.Convert.ChangeType(strValue, prop.PropertyType);
						prop.SetValue(this, value);
					}
				}
			}
		}

		internal void Serialize(StreamWriter s)
		{
			foreach (var p in properties)
			{
				var prop = p.Value;
				var value = prop.GetValue(this);
				if (value != null)
					s.WriteLine(prop.Name + "=" + System.Convert.ToString(value));
			}
		}

		private void LoadProperties()
		{
			var props = this.GetType().GetProperties();
			properties = new System.Collections.Generic.Dictionary<string, PropertyInfo>();
			foreach (var p in props)
			{
				if (!p.CanRead || !p.CanWrite)
					continue;
				properties.Add(p.Name, p);
			}
		}
	}
}
