/*
 * Yields one line per MoveNext until ReadLine returns null. Dispose does nothing, so the reader
 * stays open for its owner, and Reset is refused because a TextReader cannot rewind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace de.BrileTia.Core.IO
{
	public class TextReaderLineEnumerator : IEnumerator<string>
	{
		public string Current { get; private set; }

		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}

		public TextReader Reader { get; }

		public TextReaderLineEnumerator(TextReader reader)
		{
			this.Reader = reader;
		}

		public void Dispose()
		{
		}

		public bool MoveNext()
		{
			Current = Reader.ReadLine();
			return Current != null;
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}
	}
}
