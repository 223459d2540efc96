/*
 * Yields one CSV record per MoveNext by calling CSVUtility.ReadNextCSVLine. A record may span
 * several physical lines when a quoted cell holds line breaks. Enumeration ends when that call
 * returns null. Current is null before the first MoveNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using de.BrileTia.Core.Text;

namespace de.BrileTia.Core.IO
{
	public class CSVLineEnumerator : IEnumerator<List<string>>
	{
		public List<string> Current { get; private set; }

		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}

		public TextReader Reader { get; }
		public char Seperator { get; }
		public bool DisposeReader { get; }

		public CSVLineEnumerator(TextReader reader, char seperator, bool disposeReader)
		{
			this.Reader = reader;
			this.Seperator = seperator;
			this.DisposeReader = disposeReader;
		}

		public CSVLineEnumerator(TextReader reader, char seperator) : this(reader, seperator, false)
		{

		}

		public void Dispose()
		{
			// The reader is disposed only when ownership was handed over at construction.
			if (DisposeReader)
				Reader.Dispose();
		}

		public bool MoveNext()
		{
			Current = CSVUtility.ReadNextCSVLine(Reader, Seperator);
			return Current != null;
		}

		public void Reset()
		{
			// A TextReader cannot be rewound, so restarting is refused.
			throw new NotSupportedException();
		}
	}
}
