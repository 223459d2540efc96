/*
 * Computes three per-user folders under one fixed subfolder name once, in the static constructor.
 * It also pulls the executable path out of a command line. The folders are not created here.
 */
using System;
using System.IO;
using System.Linq;

namespace de.BrileTia.Core.IO
{
	public static class LSPath
	{
		public static string SettingsDirectory { get; }

		public static string ApplicationDIrectory { get; }

		public static string StartMenuDirectory { get; }

		static LSPath()
		{
			SettingsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Selritia-Software");
			ApplicationDIrectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Selritia-Software");
			StartMenuDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), "Selritia-Software");
		}

		/// <summary>
		/// Extracts the path from a run-argument value like this: "\"path\" args"
		/// </summary>
		/// <param name="pathAndArgs"></param>
		/// <returns></returns>
		public static string ExtractPathFromRunArgument(string pathAndArgs)
		{
			if (pathAndArgs == null)
				return null;

			// "\"C:\\a b\\x.exe\" -s" gives C:\a b\x.exe. An opening quote with no closing quote
			// returns the input unchanged.
			int i = pathAndArgs.IndexOf('"');
			if (i == 0)
			{
				i = pathAndArgs.IndexOf('"', 1);
				if (i > 0)
					pathAndArgs = pathAndArgs.Substring(1, i - 1);
			}
			else
			{
				// Unquoted text is cut at the first space, so "x.exe -s" gives x.exe.
				i = pathAndArgs.IndexOf(' ');

				if (i > 0)
					pathAndArgs = pathAndArgs.Substring(0, i);
			}

			return pathAndArgs;
		}

		public static string GetAppSettingsDirectory()
		{
			// Uses the running executable's file name without its extension; for example, Tool.exe
			// maps to SettingsDirectory\Tool.
			return GetAppSettingsDirectory(Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName));
		}

		public static string GetAppSettingsDirectory(string appName)
		{
			return Path.Combine(SettingsDirectory, appName);
		}
	}
}
