/*
 * Two attributes tie each InfomanRequiredFiles flag to a file name and, optionally, to a minimum
 * file version, and their static helpers read those attributes back by reflection. The directory
 * search asks GetFileName for the name to look for and asks Matches whether the file it found is
 * recent enough.
 */
using System;
using System.Diagnostics;

namespace de.BrileTia.Infoman
{
	/// <summary>
	/// An attribute specifing the name of a file contained withing the directory represented by a flags <see cref="System.Enum"/>.
	/// </summary>
	[AttributeUsage( System.AttributeTargets.Field, AllowMultiple = false )]
	public class InfomanRequiredFilesFileNameAttribute : System.Attribute
	{
		/// <summary>
		/// The filename of the file
		/// </summary>
		public string FileName { get; set; }

		/// <summary>
		/// Finds the enum field by the name ToString gives, so singleParam must be exactly one
		/// named member; a combined value prints as a comma list that GetMember does not find.
		/// Returns null when the field carries no file name attribute, as for AnyNonInfomanDll.
		/// </summary>
		public static string GetFileName( InfomanRequiredFiles singleParam )
		{
			// search for custom attribute
			object[] attribs = typeof( InfomanRequiredFiles ).GetMember( singleParam.ToString() )[0].GetCustomAttributes( false );
			for ( int i = 0; i < attribs.Length; i++ )
				if ( attribs[i] is InfomanRequiredFilesFileNameAttribute )
					// return attribute's values
					return ( (InfomanRequiredFilesFileNameAttribute)attribs[i] ).FileName;
			// return null
			return null;
		}
	}

	/// <summary>
	/// An attribute specifing the name of a file contained withing the directory represented by a flags <see cref="System.Enum"/>.
	/// </summary>
	[AttributeUsage( System.AttributeTargets.Field, AllowMultiple = false )]
	class InfomanRequiredFilesMinVersionAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new <see cref="InfomanRequiredFilesMinVersionAttribute"/> with a string specifying the minimum file version.
		/// The string can be converted to an object of type <see cref="System.Version"/>
		/// </summary>
		/// <param name="minVersion">The string representation of a valid object of type <see cref="System.Version"/></param>
		public InfomanRequiredFilesMinVersionAttribute( string minVersion )
		{
			// Parsing happens when the attribute is built, which reflection does inside
			// GetCustomAttributes, so a malformed version string fails there.
			MinVersion = System.Version.Parse( minVersion );
		}

		/// <summary>
		/// The minimum version of the file this object is attached to.
		/// </summary>
		public System.Version MinVersion { get; set; }

		/// <summary>
		/// Returns the minimum version of a file assigned to a flag of an flags <see cref="System.Enum"/>.
		/// </summary>
		/// <param name="singleParam">The flag which to return the minimum file version of</param>
		/// <returns></returns>
		public static System.Version GetMinVersion( InfomanRequiredFiles singleParam )
		{
			// search for custom attribute
			object[] attribs = typeof( InfomanRequiredFiles ).GetMember( singleParam.ToString() )[0].GetCustomAttributes( false );
			// Same lookup as GetFileName, with the same single-member rule; a flag without this
			// attribute gives null.
			for ( int i = 0; i < attribs.Length; i++ )
				if ( attribs[i] is InfomanRequiredFilesMinVersionAttribute )
					// return attribute's values
					return ( (InfomanRequiredFilesMinVersionAttribute)attribs[i] ).MinVersion;
			// return null
			return null;
		}

		/// <summary>
		/// Checks if a file is at least the minumum required file version (if specified).
		/// </summary>
		/// <param name="singleParam"></param>
		/// <param name="filename">The file to check</param>
		/// <returns>True if the file is vaild, false otherwise</returns>
		public static bool Matches( InfomanRequiredFiles singleParam, string filename )
		{
			// if there is no minimal version return true
			System.Version minVersion = GetMinVersion( singleParam );
			// A flag without a minimum version accepts the file without opening it.
			if ( minVersion == null )
				return true;

			// parse version string
			if ( System.Version.TryParse(
				System.Diagnostics.FileVersionInfo.GetVersionInfo( filename ).FileVersion,
				out System.Version fileVersion ) )
				if ( fileVersion >= minVersion )
					return true;
			return false;
		}
	}
}
