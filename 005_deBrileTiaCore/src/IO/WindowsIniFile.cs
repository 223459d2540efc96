using System.Text;
using de.BrileTia.Core.Windows.WinAPI.Kernel32;

namespace de.BrileTia.Core.IO
{
	public class WindowsIniFile
	{
		private readonly string _Path;
		public WindowsIniFile(string iniPath)
		{
			this._Path = iniPath;
		}

		public string Path
		{
			get { return this._Path; }
		}

		public string ReadValue(string section, string key)
		{
			return ReadValue(section, key, 1024);
		}

		public string ReadValue(string section, string key, int bufferSize)
		{
			var builder = new System.Text.StringBuilder(bufferSize);
			// The native call copies the default when the key is missing, so a default no INI value
			// holds tells a missing key (null) from an empty one; longer values are cut to the
			// buffer size.
			const string missing = "\u0001";
			NativeMethods.GetPrivateProfileString(section, key, missing, builder, bufferSize, _Path);
			if (builder.ToString() == missing)
				return null;
			return builder.ToString();
		}

		public bool WriteValue(string section, string key, string value)
		{
			// True only when the native call reports success with 1.
			return NativeMethods.WritePrivateProfileString(section, key, value, _Path) == 1;
		}
	}
}
