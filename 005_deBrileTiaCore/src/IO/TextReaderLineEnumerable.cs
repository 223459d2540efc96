/*
 * Each enumeration creates a new TextReaderLineEnumerator over the same reader, so a second
 * foreach continues from the reader's current position instead of restarting.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace de.BrileTia.Core.IO
{
	public class TextReaderLineEnumerable : IEnumerable<string>
	{
		public TextReader Reader { get; }

		public TextReaderLineEnumerable(TextReader reader)
		{
			this.Reader = reader;
		}

		public IEnumerator<string> GetEnumerator()
		{
			return new TextReaderLineEnumerator(Reader);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
