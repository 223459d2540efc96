/*
 * Wraps a reader and separator so a foreach yields one list of cells per CSV record. Each
 * GetEnumerator call builds a new CSVLineEnumerator over the same reader, so a second enumeration
 * continues from where the reader stands instead of restarting.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using de.BrileTia.Core.Text;

namespace de.BrileTia.Core.IO
{
	public class CSVLineEnumerable : IEnumerable<List<string>>
	{
		public TextReader Reader { get; }
		public char Seperator { get; }
		public bool DisposeReader { get; }

		public CSVLineEnumerable(TextReader reader, char seperator, bool disposeReader)
		{
			this.Reader = reader;
			this.Seperator = seperator;
			DisposeReader = disposeReader;
		}

		public CSVLineEnumerable(TextReader reader, char seperator) : this(reader, seperator, false)
		{

		}

		public IEnumerator<List<string>> GetEnumerator()
		{
			// The reader is disposed only when that enumerator is disposed and DisposeReader is
			// set.
			return new CSVLineEnumerator(Reader, Seperator, DisposeReader);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
