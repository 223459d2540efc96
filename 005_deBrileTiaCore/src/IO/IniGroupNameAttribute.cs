/*
 * Names the INI section that IniSerializer uses for a property instead of the property's own name.
 */
using System;

namespace de.BrileTia.Core.IO
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class IniGroupNameAttribute : LSAttribute
	{
		readonly string _Name;

		public IniGroupNameAttribute(string name)
		{
			this._Name = name;
		}

		public string Name
		{
			get { return _Name; }
		}
	}
}
