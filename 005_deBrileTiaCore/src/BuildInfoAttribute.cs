using System;

namespace de.BrileTia.Core
{
	/// <summary>
	/// Provides additional information about a compiled assembly
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module, AllowMultiple = true, Inherited = true)]
	public class BuildInfoAttribute : Attribute, UI.IAboutAssemblyInfo<string>
	{
		/// <inheritdoc />
		public BuildInfoAttribute(string name, string value) : this(BuildInfoType.Custom, name, value)
		{
		}

		/// <summary>Creates a new instance of <see cref="BuildInfoAttribute"/> with the specified name and value</summary>
		/// <exception cref="ArgumentException">
		/// <para>
		/// when <paramref name="type"/> is <see cref="BuildInfoType.Custom"/> and <paramref name="name"/> is <see langword="null"/>
		/// or consists only of whitespaces;
		/// </para>
		/// </exception>
		public BuildInfoAttribute(BuildInfoType type, string value) : this(type, null, value)
		{
		}

		/// <summary>Creates a new instance of <see cref="BuildInfoAttribute"/> with the specified name and value</summary>
		/// <exception cref="ArgumentException">
		/// <para>
		/// when <paramref name="type"/> is <see cref="BuildInfoType.Custom"/> and <paramref name="name"/> is <see langword="null"/>
		/// or consists only of whitespaces;
		/// </para>
		/// </exception>
		protected BuildInfoAttribute(BuildInfoType type, string name, string value)
		{
			// Blank or whitespace-only names are treated as absent, so Name later falls back to
			// the description of InfoType.
			if(String.IsNullOrWhiteSpace(name)){
				name = null;
			}
			
			// A Custom entry has no description to fall back on, so it must carry its own name.
			if(type == BuildInfoType.Custom && name == null){
				throw new ArgumentException($"{nameof(type)} is {BuildInfoType.Custom} and {nameof(name)} is null!");
			}
			
			this.InfoType = type;
			this._Name = name;
			this.Value = value;
		}

		private readonly string _Name;

		/// <inheritdoc />
		public BuildInfoType InfoType { get; }

		/// <inheritdoc />
		public string Name
		{
			get{
				// An explicit name wins; otherwise the name comes from the description of the
				// build info type.
				return this._Name ?? this.InfoType.GetDescription();
			}
		}
		/// <inheritdoc />
		public string Value { get; }

		object IValueReadOnly.Value
		{
			get{
				return this.Value;
			}
		}

		/// <inheritdoc />
		public int CompareTo(UI.IAboutAssemblyInfo other)
		{
			if(other == null){
				// A null other sorts before every instance.
				return 1;
			}
			return this.Name.CompareTo(other.Name);
		}

		int IComparable.CompareTo(object obj)
		{
			// Objects that are not IAboutAssemblyInfo become null here and so compare as
			// less than this instance.
			return this.CompareTo(obj as UI.IAboutAssemblyInfo);
		}
	}
}
