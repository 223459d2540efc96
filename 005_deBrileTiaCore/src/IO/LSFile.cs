using System;
using System.IO;

namespace de.BrileTia.Core.IO
{
	public static class LSFile
	{
		/// <summary>
		/// Copies in buffer-sized chunks. Before writing each chunk, it reports the fraction
		/// already written; if the callback returns false, copying stops, and the destination holds
		/// only the chunks written so far.
		/// </summary>
		public static void CopyFile(string source, string destination, Func<double, bool> progressChanged, int bufferSize = 4096)
		{
			using (FileStream input = File.OpenRead(source))
			using (FileStream output = File.Open(destination, FileMode.Create, FileAccess.Write))
			{
				int read;
				byte[] buffer = new byte[bufferSize];

				// For a 10000-byte file with a 4096 buffer, the reported values are 0, 0.4096 and
				// 0.8192; 1.0 is never reported, and an empty file reports nothing.
				while ((read = input.Read(buffer, 0, buffer.Length)) > 0 && progressChanged((double)output.Position / (double)input.Length))
				{
					output.Write(buffer, 0, read);
				}
			}
		}

		/// <summary>
		/// Walks depth-first, handling a directory's files before its subdirectories. Any false
		/// from action ends the whole walk and returns false.
		/// </summary>
		public static bool WithAllFiles(string directory, string fileSearchPattern, string directorySearchPattern, Func<string, bool> action)
		{
			// Paths containing '$' or System Volume Information are skipped but count as success,
			// so the walk continues elsewhere.
			if (directory.IndexOf('$') >= 0 || directory.IndexOf(@":\System Volume Information") >= 0)
				return true;

			var files = Directory.GetFiles(directory, fileSearchPattern);
			for (int i = 0; i < files.Length; ++i)
			{
				if (!action.Invoke(files[i]))
					return false;
			}

			files = null;

			var dirs = Directory.GetDirectories(directory, directorySearchPattern);
			foreach (var dir in dirs)
			{
				if (!WithAllFiles(dir, fileSearchPattern, directorySearchPattern, action))
					return false;
			}

			return true;
		}

		public static bool WithAllFiles(string directory, Func<string, bool> action)
		{
			return WithAllFiles(directory, "*", "*", action);
		}
	}
}
